using Xunit;

public class JumpTests {
    [Fact]
    public void JumpReachesMaxHeightAtTimeToApex() {
        // Worked by hand: raise gravity 2·2/0.5² = 16, velocity 2/0.5 + 16·0.5/2 = 8, fall gravity
        // 2·2/0.25² = 64.
        var jump = new Jump { maxHeight = 2f, timeToApex = 0.5f, timeToGround = 0.25f };
        Assert.Equal((8f, 16f, 64f), (jump.GetJumpVelocity(), jump.GetRaiseGravity(), jump.GetFallGravity()));
    }
}
