using UnityEngine;

/// <summary>
/// Where each entity is: (angle in radians, distance from the ring's centre), and the transform
/// that shows it. Destroying the component destroys that object.
/// </summary>
public class PositionComponent : ComponentManager<PositionComponent> {
    public Vector2[] mPositions;
    public Transform[] mTransforms;

    public PositionComponent(Scene scene, int capacity) : base(scene, capacity) {
        mPositions = new Vector2[capacity];
        mTransforms = new Transform[capacity];
    }

    protected override void OnComponentCreated(Index index) {
        mPositions[index.Id] = Vector2.zero;
        mTransforms[index.Id] = null;
    }

    protected override void OnComponentDestroyed(Index index) {
        if (mTransforms[index.Id] != null) {
            Object.Destroy(mTransforms[index.Id].gameObject);
        }
    }

    protected override void MoveComponent(Index source, Index target) {
        mPositions[target.Id] = mPositions[source.Id];
        mTransforms[target.Id] = mTransforms[source.Id];
    }
}
