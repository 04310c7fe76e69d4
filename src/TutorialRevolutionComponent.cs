/// <summary>
/// Angles that a tutorial runner's revolutions are tracked between.
/// </summary>
public class TutorialRevolutionComponent : ComponentManager<TutorialRevolutionComponent> {
    public float[] mLastPositions;
    public float[] mEndingPositions;

    public TutorialRevolutionComponent(Scene scene, int capacity) : base(scene, capacity) {
        mLastPositions = new float[capacity];
        mEndingPositions = new float[capacity];
    }

    /// <summary>
    /// Both angles start at 0 for a new component. They are not set to a negative "not seen yet"
    /// marker as in StepsSoundComponent.
    /// </summary>
    protected override void OnComponentCreated(Index index) {
        mLastPositions[index.Id] = 0.0f;
        mEndingPositions[index.Id] = 0.0f;
    }

    /// <summary>
    /// Every per-entity array has to be copied here. An array added to this class needs a line here
    /// and in OnComponentCreated, or moved components keep stale values.
    /// </summary>
    protected override void MoveComponent(Index source, Index target) {
        mLastPositions[target.Id] = mLastPositions[source.Id];
        mEndingPositions[target.Id] = mEndingPositions[source.Id];
    }
}
