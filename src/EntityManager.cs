using System.Collections.Generic;

/// <summary>
/// Hands out entity handles up to a fixed number of live entities and destroys an entity together
/// with every component it holds.
/// </summary>
public class EntityManager {
    private readonly Scene mScene;
    private readonly int mCapacity;
    private readonly List<Entity> mEntities = new List<Entity>();
    private int mNextId;

    public EntityManager(Scene scene, int capacity) {
        mScene = scene;
        mCapacity = capacity;
    }

    public Entity CreateEntity() {
        if (mEntities.Count == mCapacity) {
            return Entity.Invalid();
        }

        var entity = new Entity(mNextId++);
        mEntities.Add(entity);
        return entity;
    }

    public void DestroyEntity(Entity entity) {
        if (!mEntities.Remove(entity)) {
            return;
        }

        foreach (var component in mScene.GetComponents()) {
            component.DestroyComponent(entity);
        }
    }

    public void DestroyAllEntities() {
        while (mEntities.Count > 0) {
            DestroyEntity(mEntities[mEntities.Count - 1]);
        }
    }
}
