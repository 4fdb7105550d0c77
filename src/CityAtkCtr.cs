using System.Collections;
using UnityEngine;

/// <summary>
/// The tutorial's attack on the city (prefab "CityAtk"). It plays in the middle of the view:
/// every soldier under it attacks for fAtkTime seconds, then it removes itself and tells the guide
/// that the animation has ended.
/// </summary>
public class CityAtkCtr : MonoBehaviour
{
    public float fAtkTime = 5f;

    /// <summary>
    /// vViewPos is the GUI camera's position. Run by the guide, so it ends even though this object
    /// is destroyed.
    /// </summary>
    public IEnumerator Begnin(Vector3 vViewPos, NoviceGuideCtr guide)
    {
        transform.position = new Vector3(vViewPos.x, vViewPos.y, transform.position.z);
        Atkstandanima[] soldiers = GetComponentsInChildren<Atkstandanima>();
        for (int i = 0; i < soldiers.Length; i++)
        {
            soldiers[i].StartOtherAnima();
        }
        yield return new WaitForSeconds(fAtkTime);
        Destroy(gameObject);
        guide.EndCityAnima();
    }
}
