using UnityEngine;
using Xunit;

public class LevelDataTests {
    LevelData mData = LevelData.Instance;

    [Fact]
    public void LevelInfoIsReadFromTheShippedFile() {
        Assert.Equal(3, mData.LevelCount);
        Assert.Equal("Run to fill the ring. Tap to jump!", mData.GetNarrativeForLevelIndex(0));
        Assert.Equal("Cannons! Keep running.", mData.GetNarrativeForLevelIndex(7));
        Assert.Equal(Difficulty.Normal, mData.GetDifficultyForLevel(1));
        Assert.Equal(Difficulty.Difficult, mData.GetDifficultyForLevel(2));
        Normerix.LevelInfo info = mData.GetLevelInfo(0);
        Assert.Equal(new Color(0x54 / 255f, 0xA0 / 255f, 0xFF / 255f, 1f), info.GetShapeColor(1));
        Assert.Equal(new Color(0x1B / 255f, 0x4F / 255f, 0x8A / 255f, 1f), info.GetShadowColor());
    }

    [Fact]
    public void LevelDefinitionHoldsThePlayerAndElements() {
        Normerix.LevelDefinition definition = mData.GetLevelDefinition(0);
        Assert.Equal(new[] { 90f, 90f }, definition.player.speed);
        Assert.Equal(0.9f, definition.player.jump.maxHeight);
        Assert.Equal(2, definition.gameElements.Length);
        Assert.Equal("triangle", definition.gameElements[0].item);
    }

    [Theory]
    [InlineData(0, Music.Slow)]
    [InlineData(1, Music.Standard)]
    [InlineData(2, Music.Fast)]
    [InlineData(9, Music.Fast)]
    public void MusicIsReadPerLevel(int levelIndex, Music music) {
        Assert.Equal(music, mData.GetLevelDefinition(levelIndex).GetMusic());
    }
}
