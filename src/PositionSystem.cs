using UnityEngine;

/// <summary>
/// Places each entity's transform at its (angle, radius) with its local up turned to its facing's
/// up. It runs last, so the overlaps checked after the frame see this frame's places.
/// </summary>
public class PositionSystem : Processor {
    private PositionComponent mPositionComponent;
    private FacingComponent mFacingComponent;

    public PositionSystem(Scene scene) {
        mPositionComponent = scene.GetComponent<PositionComponent>();
        mFacingComponent = scene.GetComponent<FacingComponent>();
    }

    public override void RunFrame() {
        for (var i = new ComponentManager<PositionComponent>.Index(0); i < mPositionComponent.GetComponentCount(); ++i) {
            var position = mPositionComponent.mPositions[i.Id];
            var facingIndex = mFacingComponent.GetComponentIndex(mPositionComponent.GetOwner(i));
            // Local up (0, 1) turned by angle + 90° points to the centre, by angle - 90° away from it.
            var rotation = mFacingComponent.mFacings[facingIndex.Id] == Facing.INWARDS ? 90.0f : -90.0f;
            var transform = mPositionComponent.mTransforms[i.Id];
            transform.localPosition = new Vector2(Mathf.Cos(position.x), Mathf.Sin(position.x)) * position.y;
            transform.rotation = Quaternion.Euler(0.0f, 0.0f, position.x * Mathf.Rad2Deg + rotation);
        }
    }
}
