using UnityEngine;

/// <summary>
/// Sits beside an entity's collider and records in ColliderComponent every entity it starts to
/// touch.
/// </summary>
public class Collision : MonoBehaviour {
    private Entity mEntity = Entity.Invalid();
    private Scene mScene;

    public void Init(Entity entity, Scene scene) {
        mEntity = entity;
        mScene = scene;
    }

    private void OnTriggerEnter2D(Collider2D other) {
        var colliderComponent = mScene.GetComponent<ColliderComponent>();
        colliderComponent.mCollisions[colliderComponent.GetComponentIndex(mEntity).Id].Add(other.GetComponent<Collision>().mEntity);
    }
}
