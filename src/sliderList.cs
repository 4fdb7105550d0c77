/// <summary>
/// Inspector slot of the slider list items; it holds no data.
/// </summary>
[System.Serializable]
public class sliderList
{
}
