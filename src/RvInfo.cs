/// <summary>
/// Groups location, origin and type strings with an availability flag.
/// </summary>
public struct RvInfo
{
    public string location;
    public string origin;
    public string type;
    public bool isRvAvailable;
}
