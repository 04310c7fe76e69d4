/// <summary>
/// Time an entity has left before it goes, and the definition it comes back from.
/// </summary>
public class ReappearanceComponent : ComponentManager<ReappearanceComponent> {
    public float[] mLifetimeRemaining;
    public Entity[] mDefinitionEntities;

    public ReappearanceComponent(Scene scene, int capacity) : base(scene, capacity) {
        mLifetimeRemaining = new float[capacity];
        mDefinitionEntities = new Entity[capacity];
    }

    protected override void OnComponentCreated(Index index) {
        mLifetimeRemaining[index.Id] = 0.0f;
        mDefinitionEntities[index.Id] = Entity.Invalid();
    }

    protected override void MoveComponent(Index source, Index target) {
        mLifetimeRemaining[target.Id] = mLifetimeRemaining[source.Id];
        mDefinitionEntities[target.Id] = mDefinitionEntities[source.Id];
    }
}
