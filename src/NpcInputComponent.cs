/// <summary>
/// A jumping obstacle presses jump every mJumpDelayInterval seconds.
/// </summary>
public class NpcInputComponent : ComponentManager<NpcInputComponent> {
    /// <summary>
    /// Seconds between presses; NpcInputSystem adds it back to the countdown each time it runs out.
    /// </summary>
    public float[] mJumpDelayInterval;
    /// <summary>
    /// Countdown in seconds; left at its created 0, the entity presses jump on its first processed
    /// frame.
    /// </summary>
    public float[] mTimeToNextJump;

    public NpcInputComponent(Scene scene, int capacity) : base(scene, capacity) {
        mJumpDelayInterval = new float[capacity];
        mTimeToNextJump = new float[capacity];
    }

    protected override void OnComponentCreated(Index index) {
        mJumpDelayInterval[index.Id] = 0.0f;
        mTimeToNextJump[index.Id] = 0.0f;
    }

    protected override void MoveComponent(Index source, Index target) {
        mJumpDelayInterval[target.Id] = mJumpDelayInterval[source.Id];
        mTimeToNextJump[target.Id] = mTimeToNextJump[source.Id];
    }
}
