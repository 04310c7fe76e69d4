/// <summary>
/// Clears the collisions recorded since the last frame, once the systems that read them have run.
/// </summary>
public class CollisionSystem : Processor {
    private ColliderComponent mColliderComponent;

    public CollisionSystem(Scene scene) {
        mColliderComponent = scene.GetComponent<ColliderComponent>();
    }

    public override void RunFrame() {
        for (var i = new ComponentManager<ColliderComponent>.Index(0); i < mColliderComponent.GetComponentCount(); ++i) {
            mColliderComponent.mCollisions[i.Id].Clear();
        }
    }
}
