/// <summary>
/// Velocity along the radius in units per second.
/// </summary>
public class ProjectileComponent : ComponentManager<ProjectileComponent> {
    /// <summary>
    /// ProjectileSystem multiplies this by -1 for an inward-facing entity, so a positive value
    /// always moves a projectile towards its facing's up.
    /// </summary>
    public float[] mVelocities;

    public ProjectileComponent(Scene scene, int capacity) : base(scene, capacity) {
        mVelocities = new float[capacity];
    }

    /// <summary>
    /// A new component starts at zero velocity, so its projectile stays put until a velocity is
    /// set.
    /// </summary>
    protected override void OnComponentCreated(Index index) {
        mVelocities[index.Id] = 0.0f;
    }

    protected override void MoveComponent(Index source, Index target) {
        mVelocities[target.Id] = mVelocities[source.Id];
    }
}
