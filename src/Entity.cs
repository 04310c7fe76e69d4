using System;

/// <summary>
/// A handle to an entity: only an id, with -1 as the invalid handle. Ids are not reused, so a stale
/// handle never names a newer entity.
/// </summary>
public struct Entity : IEquatable<Entity> {
    private readonly int mId;

    public Entity(int id) {
        mId = id;
    }

    public static Entity Invalid() {
        return new Entity(-1);
    }

    public bool IsValid() {
        return mId >= 0;
    }

    public bool Equals(Entity other) {
        return mId == other.mId;
    }

    public override bool Equals(object obj) {
        return obj is Entity && Equals((Entity)obj);
    }

    public override int GetHashCode() {
        return mId;
    }

    public override string ToString() {
        return "Entity " + mId;
    }
}
