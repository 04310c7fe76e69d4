/// <summary>
/// Enum with NONE and AUTOCONTINUE states for a mission entry.
/// </summary>
public enum MissionEntryTypeState
{
    NONE,
    AUTOCONTINUE
}
