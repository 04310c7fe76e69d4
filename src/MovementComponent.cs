/// <summary>
/// Angular velocity along the ring in radians per second; negative runs the other way.
/// </summary>
public class MovementComponent : ComponentManager<MovementComponent> {
    public float[] mPerimeterVelocities;

    public MovementComponent(Scene scene, int capacity) : base(scene, capacity) {
        mPerimeterVelocities = new float[capacity];
    }

    protected override void OnComponentCreated(Index index) {
        mPerimeterVelocities[index.Id] = 0.0f;
    }

    protected override void MoveComponent(Index source, Index target) {
        mPerimeterVelocities[target.Id] = mPerimeterVelocities[source.Id];
    }
}
