using UnityEngine;

/// <summary>
/// Fills the ring behind grounded line fillers: each frame on the ground adds the span run since
/// the last frame to LevelProgress. In the air only the start moves along, so a jump leaves a gap.
/// </summary>
public class LineFillerSystem : Processor {
    private LineFillerComponent mLineFillerComponent;
    private PositionComponent mPositionComponent;
    private PhysicsComponent mPhysicsComponent;
    private LevelProgress mLevelProgress;

    public LineFillerSystem(Scene scene) {
        mLineFillerComponent = scene.GetComponent<LineFillerComponent>();
        mPositionComponent = scene.GetComponent<PositionComponent>();
        mPhysicsComponent = scene.GetComponent<PhysicsComponent>();
        mLevelProgress = scene.GetObject<LevelProgress>();
    }

    /// <summary>
    /// Starts the entity's fill at its current position, so nothing before it is filled.
    /// </summary>
    public void Snap(Entity entity) {
        mLineFillerComponent.mLastPositions[mLineFillerComponent.GetComponentIndex(entity).Id] =
            mPositionComponent.mPositions[mPositionComponent.GetComponentIndex(entity).Id].x;
    }

    public override void RunFrame() {
        for (var i = new ComponentManager<LineFillerComponent>.Index(0); i < mLineFillerComponent.GetComponentCount(); ++i) {
            var entity = mLineFillerComponent.GetOwner(i);
            var lastPosition = mLineFillerComponent.mLastPositions[i.Id];
            var position = mPositionComponent.mPositions[mPositionComponent.GetComponentIndex(entity).Id].x;
            mLineFillerComponent.mLastPositions[i.Id] = position;
            if (mPhysicsComponent.mIsGrounded[mPhysicsComponent.GetComponentIndex(entity).Id]) {
                // May complete the level; its handlers destroy other components but keep line fillers.
                mLevelProgress.AddSpan(lastPosition, position);
            }
        }
    }
}
