/*
 * Reads the shipped level files and checks that there are three levels, that index 7, past the
 * last, gives the narrative of index 2, and each level's difficulty and music.
 */
using System.Linq;
using Xunit;

public class LevelDataTests {
    [Fact]
    public void TheShippedFilesGiveThreeLevelsClampedToTheLast() {
        LevelData data = LevelData.Instance;
        var levels = Enumerable.Range(0, 3);
        Assert.Equal(3, data.LevelCount);
        Assert.Equal(data.GetNarrativeForLevelIndex(2), data.GetNarrativeForLevelIndex(7));
        Assert.Equal(new[] { Difficulty.Normal, Difficulty.Normal, Difficulty.Difficult }, levels.Select(data.GetDifficultyForLevel));
        Assert.Equal(new[] { Music.Slow, Music.Standard, Music.Fast }, levels.Select(level => data.GetLevelDefinition(level).GetMusic()));
    }
}
