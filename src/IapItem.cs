/// <summary>
/// Enum of in-app purchase items, which holds only NoAds.
/// </summary>
public enum IapItem
{
    NoAds,
}
