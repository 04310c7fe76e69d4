/// <summary>
/// Enum of thirteen skins; TestScene casts a grid index straight to it.
/// </summary>
public enum Skin
{
    Default,
    StickyMinaj,
    PotusStick,
    Angel,
    Fashionista,
    Lucifer,
    Ninja,
    Unicorn,
    Cowboy,
    Scream,
    SkeletMan,
    BlueNinja,
    ScreamNinja
}
