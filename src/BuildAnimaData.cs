using UnityEngine;

/// <summary>
/// The two halves of a building-site animation: Up is drawn above the buildings, Down below them.
/// </summary>
public class BuildAnimaData
{
    public GameObject UpObj;
    public GameObject DownObj;
}
