using System;
using UnityEngine;

/// <summary>
/// Jumps and vertical motion: a grounded entity jumps on an allowed request, rises under the raise
/// gravity and falls under the fall gravity; a release while rising cuts the speed to the
/// termination velocity (tap: low jump, hold: high jump). Height is measured from the ring towards
/// the entity's up, and reaching the ring again grounds the entity.
/// </summary>
public class JumpSystem : Processor {
    public event Action<Entity> OnJump;
    public event Action<Entity> OnGrounded;

    private JumpComponent mJumpComponent;
    private PhysicsComponent mPhysicsComponent;
    private PositionComponent mPositionComponent;
    private FacingComponent mFacingComponent;
    private LevelShape mLevelShape;

    public JumpSystem(Scene scene) {
        mJumpComponent = scene.GetComponent<JumpComponent>();
        mPhysicsComponent = scene.GetComponent<PhysicsComponent>();
        mPositionComponent = scene.GetComponent<PositionComponent>();
        mFacingComponent = scene.GetComponent<FacingComponent>();
        mLevelShape = scene.GetObject<LevelShape>();
    }

    public override void RunFrame() {
        var deltaTime = Time.deltaTime;
        for (var i = new ComponentManager<JumpComponent>.Index(0); i < mJumpComponent.GetComponentCount(); ++i) {
            var entity = mJumpComponent.GetOwner(i);
            var physicsIndex = mPhysicsComponent.GetComponentIndex(entity);
            var jumpInfo = mJumpComponent.mJumpInfos[i.Id];

            var jumped = mPhysicsComponent.mIsGrounded[physicsIndex.Id] &&
                (jumpInfo & JumpInfo.IsRequested) != 0 && (jumpInfo & JumpInfo.IsAllowed) != 0;
            if (jumped) {
                mPhysicsComponent.mVerticalVelocities[physicsIndex.Id] = mJumpComponent.mJumpVelocity[i.Id];
                mPhysicsComponent.mIsGrounded[physicsIndex.Id] = false;
                mJumpComponent.mJumpInfos[i.Id] = jumpInfo & ~JumpInfo.IsRequested;
                mJumpComponent.mIsTerminable[i.Id] = true;
            }

            var landed = false;
            if (!mPhysicsComponent.mIsGrounded[physicsIndex.Id]) {
                var velocity = mPhysicsComponent.mVerticalVelocities[physicsIndex.Id];
                var terminationVelocity = mJumpComponent.mJumpTerminationVelocity[i.Id];
                if (mJumpComponent.mIsTerminable[i.Id] && (jumpInfo & JumpInfo.WasRequested) == 0 &&
                        velocity > terminationVelocity) {
                    velocity = terminationVelocity;
                }
                velocity -= (velocity > 0.0f ? mPhysicsComponent.mRaiseGravities[physicsIndex.Id]
                    : mPhysicsComponent.mFallGravities[physicsIndex.Id]) * deltaTime;

                var positionIndex = mPositionComponent.GetComponentIndex(entity);
                var facingIndex = mFacingComponent.GetComponentIndex(entity);
                // Up is towards the centre (smaller radius) for INWARDS and away from it for OUTWARDS.
                var up = mFacingComponent.mFacings[facingIndex.Id] == Facing.INWARDS ? -1.0f : 1.0f;
                var height = (mPositionComponent.mPositions[positionIndex.Id].y - mLevelShape.Radius) * up + velocity * deltaTime;
                if (height <= 0.0f) {
                    height = 0.0f;
                    velocity = 0.0f;
                    landed = true;
                    mPhysicsComponent.mIsGrounded[physicsIndex.Id] = true;
                }
                mPositionComponent.mPositions[positionIndex.Id].y = mLevelShape.Radius + height * up;
                mPhysicsComponent.mVerticalVelocities[physicsIndex.Id] = velocity;
            }

            if (jumped) {
                NotifyJump(entity);
            }
            if (landed) {
                NotifyGrounded(entity);
            }
        }
    }

    private void NotifyJump(Entity entity) {
        if (OnJump != null) {
            OnJump(entity);
        }
    }

    private void NotifyGrounded(Entity entity) {
        if (OnGrounded != null) {
            OnGrounded(entity);
        }
    }
}
