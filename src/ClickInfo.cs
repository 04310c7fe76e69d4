/// <summary>
/// Pairs a location string with a button name string as one value.
/// </summary>
public struct ClickInfo
{
    public string location;
    public string buttonName;
}
