/// <summary>
/// A definition that spawners and reappearing entities create entities from.
/// </summary>
public class EntityDefinitionComponent : ComponentManager<EntityDefinitionComponent> {
    /// <summary>
    /// One definition per component slot, indexed by Index.Id and sized to the capacity given to
    /// the constructor.
    /// </summary>
    public EntityDefinition[] mEntityDefinitions;

    public EntityDefinitionComponent(Scene scene, int capacity) : base(scene, capacity) {
        mEntityDefinitions = new EntityDefinition[capacity];
    }

    protected override void OnComponentCreated(Index index) {
        // Resets the slot to default(EntityDefinition), so no definition carries over from the
        // slot's previous occupant.
        mEntityDefinitions[index.Id] = default(EntityDefinition);
    }

    protected override void MoveComponent(Index source, Index target) {
        mEntityDefinitions[target.Id] = mEntityDefinitions[source.Id];
    }
}
