/// <summary>
/// Distance run on the ground since the last step sound, in radians.
/// </summary>
public class StepsSoundComponent : ComponentManager<StepsSoundComponent> {
    public float[] mDistanceSinceLastStep;
    public float[] mLastPositions;

    public StepsSoundComponent(Scene scene, int capacity) : base(scene, capacity) {
        mDistanceSinceLastStep = new float[capacity];
        mLastPositions = new float[capacity];
    }

    protected override void OnComponentCreated(Index index) {
        mDistanceSinceLastStep[index.Id] = 0.0f;
        // Negative until the system first sees the entity's position.
        mLastPositions[index.Id] = -1.0f;
    }

    protected override void MoveComponent(Index source, Index target) {
        mDistanceSinceLastStep[target.Id] = mDistanceSinceLastStep[source.Id];
        mLastPositions[target.Id] = mLastPositions[source.Id];
    }
}
