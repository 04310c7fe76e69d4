/// <summary>
/// Seconds left before the entity is destroyed.
/// </summary>
public class EntityLifetimeComponent : ComponentManager<EntityLifetimeComponent> {
    /// <summary>
    /// Seconds, counted down by EntityLifetimeSystem each frame; the entity is destroyed at zero or
    /// below.
    /// </summary>
    public float[] mLifetimeRemaining;

    public EntityLifetimeComponent(Scene scene, int capacity) : base(scene, capacity) {
        mLifetimeRemaining = new float[capacity];
    }

    protected override void OnComponentCreated(Index index) {
        // Starts at 0, so unless set after creation the entity expires on the next lifetime pass.
        mLifetimeRemaining[index.Id] = 0.0f;
    }

    protected override void MoveComponent(Index source, Index target) {
        mLifetimeRemaining[target.Id] = mLifetimeRemaining[source.Id];
    }
}
