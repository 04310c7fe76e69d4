/// <summary>
/// Declares two enums, the game's screen states and the LevelMode values New, Revive and Retry.
/// </summary>
public enum GameState
{
    Title,
    InGame,
    LevelSuccessful,
    LevelFailed,
    LevelSelection,
    SkinSelection
}

public enum LevelMode
{
    New,
    Revive,
    Retry
}
