/*
 * Keeps each component type's per-entity data packed into slots 0 to count-1: this base owns the
 * slot-to-owner array and the entity-to-slot map, while subclasses own the parallel data arrays,
 * reset a new slot in OnComponentCreated and copy a slot in MoveComponent. EntityManager reaches
 * every manager through IComponentManager to remove an entity's components. Systems walk the slots
 * from Index(0) while below GetComponentCount, using GetOwner to look the same entity up in other
 * managers.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// What EntityManager needs from every component manager, whatever its type.
/// </summary>
public interface IComponentManager {
    bool TryCreateComponent(Entity entity);
    void DestroyComponent(Entity entity);
}

/// <summary>
/// Keeps one component per entity in dense parallel arrays of a fixed capacity. Destroying a
/// component moves the last one into the hole, so indices are only valid until the next destroy.
/// </summary>
public abstract class ComponentManager<T> : IComponentManager where T : ComponentManager<T> {
    public struct Index {
        private readonly int mId;

        public Index(int id) {
            mId = id;
        }

        public int Id {
            get { return mId; }
        }

        public bool IsValid() {
            return mId >= 0;
        }

        public static bool operator <(Index a, Index b) {
            return a.mId < b.mId;
        }

        public static bool operator >(Index a, Index b) {
            return a.mId > b.mId;
        }

        /// <summary>
        /// Builds a new Index one higher, so the systems' ++i loops step slot by slot.
        /// </summary>
        public static Index operator ++(Index index) {
            return new Index(index.mId + 1);
        }
    }

    private readonly Entity[] mOwners;
    private readonly Dictionary<Entity, int> mIndices = new Dictionary<Entity, int>();
    private int mCount;

    protected ComponentManager(Scene scene, int capacity) {
        mOwners = new Entity[capacity];
    }

    /// <summary>
    /// Gives an invalid index when the manager is full.
    /// </summary>
    public Index CreateComponent(Entity entity) {
        // A manager of capacity 0 is always full.
        if (mCount == mOwners.Length) {
            return new Index(-1);
        }

        // Post-increment: with 2 components, the new one takes slot 2 and the count becomes 3.
        var index = new Index(mCount++);
        mOwners[index.Id] = entity;
        mIndices[entity] = index.Id;
        OnComponentCreated(index);
        return index;
    }

    public bool TryCreateComponent(Entity entity) {
        return CreateComponent(entity).IsValid();
    }

    public void DestroyComponent(Entity entity) {
        var index = GetComponentIndexOptional(entity);
        if (!index.IsValid()) {
            return;
        }

        // The hook runs before the move, while the slot still holds the destroyed component's
        // data.
        OnComponentDestroyed(index);
        mIndices.Remove(entity);
        // With 3 components and slot 0 destroyed, slot 2's data and owner move to slot 0 and the
        // map is repointed; destroying slot 2 itself moves nothing.
        var last = new Index(--mCount);
        if (index.Id != last.Id) {
            MoveComponent(last, index);
            mOwners[index.Id] = mOwners[last.Id];
            mIndices[mOwners[index.Id]] = index.Id;
        }
    }

    public Index GetComponentIndex(Entity entity) {
        var index = GetComponentIndexOptional(entity);
        if (!index.IsValid()) {
            throw new InvalidOperationException(entity + " has no " + typeof(T).Name);
        }
        return index;
    }

    public Index GetComponentIndexOptional(Entity entity) {
        int id;
        return new Index(mIndices.TryGetValue(entity, out id) ? id : -1);
    }

    public Entity GetOwner(Index index) {
        return mOwners[index.Id];
    }

    /// <summary>
    /// Returned as an Index so loops can compare slots against it with &lt;.
    /// </summary>
    public Index GetComponentCount() {
        return new Index(mCount);
    }

    protected virtual void OnComponentCreated(Index index) {
    }

    protected virtual void OnComponentDestroyed(Index index) {
    }

    protected abstract void MoveComponent(Index source, Index target);
}
