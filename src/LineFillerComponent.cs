/// <summary>
/// The angle from which the entity fills the ring on its next grounded frame.
/// </summary>
public class LineFillerComponent : ComponentManager<LineFillerComponent> {
    public float[] mLastPositions;

    public LineFillerComponent(Scene scene, int capacity) : base(scene, capacity) {
        mLastPositions = new float[capacity];
    }

    protected override void OnComponentCreated(Index index) {
        mLastPositions[index.Id] = 0.0f;
    }

    protected override void MoveComponent(Index source, Index target) {
        mLastPositions[target.Id] = mLastPositions[source.Id];
    }
}
