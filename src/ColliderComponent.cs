using System.Collections.Generic;

/// <summary>
/// The entities each entity touched since the collisions were last cleared, recorded by Collision.
/// </summary>
public class ColliderComponent : ComponentManager<ColliderComponent> {
    public List<Entity>[] mCollisions;

    public ColliderComponent(Scene scene, int capacity) : base(scene, capacity) {
        mCollisions = new List<Entity>[capacity];
    }

    protected override void OnComponentCreated(Index index) {
        mCollisions[index.Id] = new List<Entity>();
    }

    protected override void MoveComponent(Index source, Index target) {
        mCollisions[target.Id] = mCollisions[source.Id];
    }
}
