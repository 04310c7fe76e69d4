/// <summary>
/// Vertical motion: gravities while rising and falling, and the velocity, positive going up.
/// </summary>
public class PhysicsComponent : ComponentManager<PhysicsComponent> {
    public float[] mRaiseGravities;
    public float[] mFallGravities;
    public float[] mVerticalVelocities;
    /// <summary>
    /// MovementSystem reads this to apply the jump speed factor in the air, LineFillerSystem fills
    /// only while it is true, and ReboundSystem clears it on a launch.
    /// </summary>
    public bool[] mIsGrounded;

    public PhysicsComponent(Scene scene, int capacity) : base(scene, capacity) {
        mRaiseGravities = new float[capacity];
        mFallGravities = new float[capacity];
        mVerticalVelocities = new float[capacity];
        mIsGrounded = new bool[capacity];
    }

    protected override void OnComponentCreated(Index index) {
        mRaiseGravities[index.Id] = 0.0f;
        mFallGravities[index.Id] = 0.0f;
        mVerticalVelocities[index.Id] = 0.0f;
        // New entities start grounded, so they move at base speed and fill from their first frame.
        mIsGrounded[index.Id] = true;
    }

    protected override void MoveComponent(Index source, Index target) {
        mRaiseGravities[target.Id] = mRaiseGravities[source.Id];
        mFallGravities[target.Id] = mFallGravities[source.Id];
        // Every parallel array must be copied here, or its value is lost when a component moves
        // slots.
        mVerticalVelocities[target.Id] = mVerticalVelocities[source.Id];
        mIsGrounded[target.Id] = mIsGrounded[source.Id];
    }
}
