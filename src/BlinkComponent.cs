/// <summary>
/// When blinking began (Time.time) and the on/off pair that BlinkSystem cycles through.
/// </summary>
public class BlinkComponent : ComponentManager<BlinkComponent> {
    /// <summary>
    /// Parallel arrays indexed by Index.Id; each new per-component field needs its own array, reset
    /// in OnComponentCreated and copied in MoveComponent.
    /// </summary>
    public float[] mCreationTime;
    public BlinkInterval[] mBlinkIntervals;

    public BlinkComponent(Scene scene, int capacity) : base(scene, capacity) {
        mCreationTime = new float[capacity];
        mBlinkIntervals = new BlinkInterval[capacity];
    }

    /// <summary>
    /// MoveComponent copies without clearing the source, so a slot can still hold old values until
    /// these resets.
    /// </summary>
    protected override void OnComponentCreated(Index index) {
        mCreationTime[index.Id] = 0.0f;
        mBlinkIntervals[index.Id] = default(BlinkInterval);
    }

    protected override void MoveComponent(Index source, Index target) {
        mCreationTime[target.Id] = mCreationTime[source.Id];
        mBlinkIntervals[target.Id] = mBlinkIntervals[source.Id];
    }
}
