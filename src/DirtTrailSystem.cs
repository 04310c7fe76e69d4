using UnityEngine;

/// <summary>
/// Plays the dust particles while their entity runs on the ground and stops them otherwise.
/// </summary>
public class DirtTrailSystem : Processor {
    private DirtTrailComponent mDirtTrailComponent;
    private PhysicsComponent mPhysicsComponent;
    private MovementComponent mMovementComponent;

    public DirtTrailSystem(Scene scene) {
        mDirtTrailComponent = scene.GetComponent<DirtTrailComponent>();
        mPhysicsComponent = scene.GetComponent<PhysicsComponent>();
        mMovementComponent = scene.GetComponent<MovementComponent>();
    }

    public override void RunFrame() {
        for (var i = new ComponentManager<DirtTrailComponent>.Index(0); i < mDirtTrailComponent.GetComponentCount(); ++i) {
            var entity = mDirtTrailComponent.GetOwner(i);
            // Movement is gone once the level is complete, and a dead player's velocity is 0.
            var movementIndex = mMovementComponent.GetComponentIndexOptional(entity);
            var isRunning = mPhysicsComponent.mIsGrounded[mPhysicsComponent.GetComponentIndex(entity).Id] &&
                movementIndex.IsValid() && mMovementComponent.mPerimeterVelocities[movementIndex.Id] != 0.0f;
            var particleSystem = mDirtTrailComponent.mParticleSystems[i.Id];
            if (isRunning && !particleSystem.isPlaying) {
                particleSystem.Play();
            } else if (!isRunning && particleSystem.isPlaying) {
                particleSystem.Stop();
            }
        }
    }
}
