/// <summary>
/// Enum that names each of nine popup kinds.
/// </summary>
public enum Popup 
{
    Menu,
    Tutorial,
    Revive,
    RateUs,
    Credits,
    RestoreSuccessful,
    NoInternet,
    SkinUnlocked,
    LockedSkinInfo
}
