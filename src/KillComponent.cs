/// <summary>
/// Marks an entity as deadly to the player, with the type reported on a death.
/// </summary>
public class KillComponent : ComponentManager<KillComponent> {
    public EntityType[] mEntityTypes;

    public KillComponent(Scene scene, int capacity) : base(scene, capacity) {
        mEntityTypes = new EntityType[capacity];
    }

    protected override void OnComponentCreated(Index index) {
        mEntityTypes[index.Id] = default(EntityType);
    }

    protected override void MoveComponent(Index source, Index target) {
        mEntityTypes[target.Id] = mEntityTypes[source.Id];
    }
}
