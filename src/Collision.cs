using UnityEngine;

/// <summary>
/// Sits beside an entity's collider and records in ColliderComponent every entity it starts to
/// touch. Copies that were never given an entity record nothing.
/// </summary>
public class Collision : MonoBehaviour {
    private Entity mEntity = Entity.Invalid();
    private Scene mScene;

    public void Init(Entity entity, Scene scene) {
        mEntity = entity;
        mScene = scene;
    }

    private void OnTriggerEnter2D(Collider2D other) {
        var otherCollision = other.GetComponent<Collision>();
        if (mScene == null || otherCollision == null || !otherCollision.mEntity.IsValid()) {
            return;
        }

        var colliderComponent = mScene.GetComponent<ColliderComponent>();
        var index = colliderComponent.GetComponentIndexOptional(mEntity);
        if (index.IsValid()) {
            colliderComponent.mCollisions[index.Id].Add(otherCollision.mEntity);
        }
    }
}
