/*
 * For every entity with a movement component, each frame reads its perimeter velocity and scales
 * it by the jump speed factor when the entity is airborne. It then adds velocity times
 * Time.deltaTime to the angle and wraps the sum by 2π with Math.Wrap.
 */
using Rewind;
using UnityEngine;

/// <summary>
/// Moves entities along the ring by their perimeter velocity; a jumping entity in the air moves
/// faster by its jump speed factor. Angles stay wrapped into [0, 2π).
/// </summary>
public class MovementSystem : Processor {
    private MovementComponent mMovementComponent;
    private PositionComponent mPositionComponent;
    private JumpComponent mJumpComponent;
    private PhysicsComponent mPhysicsComponent;

    public MovementSystem(Scene scene) {
        mMovementComponent = scene.GetComponent<MovementComponent>();
        mPositionComponent = scene.GetComponent<PositionComponent>();
        mJumpComponent = scene.GetComponent<JumpComponent>();
        mPhysicsComponent = scene.GetComponent<PhysicsComponent>();
    }

    public override void RunFrame() {
        for (var i = new ComponentManager<MovementComponent>.Index(0); i < mMovementComponent.GetComponentCount(); ++i) {
            var entity = mMovementComponent.GetOwner(i);
            var velocity = mMovementComponent.mPerimeterVelocities[i.Id];
            var jumpIndex = mJumpComponent.GetComponentIndexOptional(entity);
            // The && short-circuits, so the physics component is only looked up for entities that
            // have a jump component.
            if (jumpIndex.IsValid() && !mPhysicsComponent.mIsGrounded[mPhysicsComponent.GetComponentIndex(entity).Id]) {
                velocity *= mJumpComponent.mJumpSpeedIncreaseFactor[jumpIndex.Id];
            }

            var positionIndex = mPositionComponent.GetComponentIndex(entity);
            // Example: angle 6.2, velocity 2 rad/s and deltaTime 0.05 give 6.3, which wraps to
            // about 0.017.
            mPositionComponent.mPositions[positionIndex.Id].x =
                Math.Wrap(mPositionComponent.mPositions[positionIndex.Id].x + velocity * Time.deltaTime, 2.0f * Mathf.PI);
        }
    }
}
