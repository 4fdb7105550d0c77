using UnityEngine;

/// <summary>
/// An animated figure of the city (walker, soldier, builder). AllAnimaCtr pauses it while it is
/// off screen and resumes it when it comes back; pausing stops its animators where they are.
/// </summary>
public class SceneAnima : MonoBehaviour
{
    public string strAnimaName = string.Empty;

    protected Animator[] AnimaArray;

    private bool bPause = false;

    /// <summary>
    /// Collects the animators under the object, once.
    /// </summary>
    protected void Init()
    {
        if (AnimaArray == null)
            AnimaArray = GetComponentsInChildren<Animator>();
    }

    /// <summary>
    /// Lets the animators run.
    /// </summary>
    protected void ActAnima()
    {
        bPause = false;
        if (AnimaArray == null)
            return;
        for (int i = 0; i < AnimaArray.Length; i++)
            AnimaArray[i].enabled = true;
    }

    public virtual void StartAnima()
    {
        Init();
        ActAnima();
    }

    public virtual void ResumeAnima()
    {
        Init();
        ActAnima();
    }

    public void PauseAnima()
    {
        bPause = true;
        if (AnimaArray == null)
            return;
        for (int i = 0; i < AnimaArray.Length; i++)
            AnimaArray[i].enabled = false;
    }

    public bool IsPause()
    {
        return bPause;
    }
}
