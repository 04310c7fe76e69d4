/// <summary>
/// A warning sign: hidden for the appearance delay, then blinking for the warning delay, then it
/// gives way to the entity of its definition.
/// </summary>
public class SpawnerComponent : ComponentManager<SpawnerComponent> {
    public Entity[] mDefinitionEntities;
    public float[] mRemainingAppearanceDelay;
    public float[] mRemainingWarningDelay;

    public SpawnerComponent(Scene scene, int capacity) : base(scene, capacity) {
        mDefinitionEntities = new Entity[capacity];
        mRemainingAppearanceDelay = new float[capacity];
        mRemainingWarningDelay = new float[capacity];
    }

    protected override void OnComponentCreated(Index index) {
        mDefinitionEntities[index.Id] = Entity.Invalid();
        mRemainingAppearanceDelay[index.Id] = 0.0f;
        mRemainingWarningDelay[index.Id] = 0.0f;
    }

    protected override void MoveComponent(Index source, Index target) {
        mDefinitionEntities[target.Id] = mDefinitionEntities[source.Id];
        mRemainingAppearanceDelay[target.Id] = mRemainingAppearanceDelay[source.Id];
        mRemainingWarningDelay[target.Id] = mRemainingWarningDelay[source.Id];
    }
}
