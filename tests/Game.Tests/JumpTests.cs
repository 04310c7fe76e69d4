using Xunit;

public class JumpTests {
    [Fact]
    public void JumpReachesMaxHeightAtTimeToApex() {
        var jump = new Jump { maxHeight = 2f, timeToApex = 0.5f, timeToGround = 0.25f };
        float velocity = jump.GetJumpVelocity();
        float gravity = jump.GetRaiseGravity();
        Assert.Equal((8f, 16f, 64f), (velocity, gravity, jump.GetFallGravity()));
        Assert.Equal(0f, velocity - gravity * jump.timeToApex);
        Assert.Equal(2f, velocity * jump.timeToApex - gravity * jump.timeToApex * jump.timeToApex / 2);
    }
}
