/// <summary>
/// Two entry points, GAMEPLAY and LEVELSELECTION, as an enum.
/// </summary>
public enum MissionEntryType
{
    GAMEPLAY,
    LEVELSELECTION
}
