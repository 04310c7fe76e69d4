/*
 * Lazily loads level metadata: the first Instance access parses the level_info file into a
 * LevelsInfo, and every lookup caps the index at the last level. Full level definitions are read
 * from per-level files on demand, and only the most recently requested one is cached.
 */
using UnityEngine;

public class LevelData {
    private Normerix.LevelsInfo mLevels;
    private Normerix.LevelDefinition mCurrentLoadedLevel;
    /// <summary>
    /// -1 marks that no definition has been loaded yet.
    /// </summary>
    private int mCurrentLoadedLevelIndex = -1;

    private static LevelData smInstance;

    private LevelData(Normerix.LevelsInfo levelsInfo) {
        mLevels = levelsInfo;
    }

    public int LevelCount {
        get { return mLevels.levels.Length; }
    }

    public Normerix.LevelInfo GetLevelInfo(int levelIndex) {
        return mLevels.levels[ClampLevelIndex(levelIndex)];
    }

    public string GetNarrativeForLevelIndex(int levelIndex) {
        return mLevels.levels[ClampLevelIndex(levelIndex)].narrative;
    }

    public Difficulty GetDifficultyForLevel(int levelIndex) {
        return mLevels.levels[ClampLevelIndex(levelIndex)].GetDifficulty();
    }

    /// <summary>
    /// Alternating between two levels rereads and reparses the file each time, since only one
    /// definition is kept.
    /// </summary>
    public Normerix.LevelDefinition GetLevelDefinition(int levelIndex) {
        levelIndex = ClampLevelIndex(levelIndex);
        if (mCurrentLoadedLevelIndex != levelIndex) {
            mCurrentLoadedLevel = LoadLevelDefinition(levelIndex);
            mCurrentLoadedLevelIndex = levelIndex;
        }
        return mCurrentLoadedLevel;
    }

    private Normerix.LevelDefinition LoadLevelDefinition(int levelIndex) {
        // File names are one-based: index 0 reads level_1.
        var fileName = string.Format("level_{0}", levelIndex + 1);
        var json = FileService.ReadFile(fileName);
        return JsonUtility.FromJson<Normerix.LevelDefinition>(json);
    }

    public static LevelData Instance {
        get {
            if (smInstance == null) {
                smInstance = CreateInstance();
            }

            return smInstance;
        }
    }

    /// <summary>
    /// Only the upper end is capped: with 5 levels, index 7 maps to 4.
    /// </summary>
    private int ClampLevelIndex(int levelIndex) {
        return Mathf.Min(levelIndex, LevelCount - 1);
    }

    private static LevelData CreateInstance() {
        var json = FileService.ReadFile("level_info");
        var levelsInfo = JsonUtility.FromJson<Normerix.LevelsInfo>(json);
        return new LevelData(levelsInfo);
    }
}
