/// <summary>
/// Which way an entity's up points: towards the centre (INWARDS, the default) or away from it.
/// </summary>
public class FacingComponent : ComponentManager<FacingComponent> {
    public Facing[] mFacings;

    public FacingComponent(Scene scene, int capacity) : base(scene, capacity) {
        mFacings = new Facing[capacity];
    }

    protected override void OnComponentCreated(Index index) {
        mFacings[index.Id] = Facing.INWARDS;
    }

    protected override void MoveComponent(Index source, Index target) {
        mFacings[target.Id] = mFacings[source.Id];
    }
}
