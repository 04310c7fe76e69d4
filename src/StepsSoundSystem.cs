using Rewind;
using UnityEngine;

/// <summary>
/// Plays a step sound each time a grounded entity has run STEP_ANGLE along the ring. It counts the
/// change of position, so it also runs while the game is frozen without playing steps.
/// </summary>
public class StepsSoundSystem : Processor {
    private const float STEP_ANGLE = 0.35f;

    private StepsSoundComponent mStepsSoundComponent;
    private PositionComponent mPositionComponent;
    private PhysicsComponent mPhysicsComponent;

    public StepsSoundSystem(Scene scene) {
        mStepsSoundComponent = scene.GetComponent<StepsSoundComponent>();
        mPositionComponent = scene.GetComponent<PositionComponent>();
        mPhysicsComponent = scene.GetComponent<PhysicsComponent>();
    }

    public override void RunFrame() {
        for (var i = new ComponentManager<StepsSoundComponent>.Index(0); i < mStepsSoundComponent.GetComponentCount(); ++i) {
            var entity = mStepsSoundComponent.GetOwner(i);
            var position = mPositionComponent.mPositions[mPositionComponent.GetComponentIndex(entity).Id].x;
            // The shorter way round, e.g. 6.2 to 0.1 is about 0.18; nothing for a first sight.
            var lastPosition = mStepsSoundComponent.mLastPositions[i.Id];
            var distance = lastPosition < 0.0f ? 0.0f : Mathf.Abs(Math.Wrap(position - lastPosition + Mathf.PI, 2.0f * Mathf.PI) - Mathf.PI);
            mStepsSoundComponent.mLastPositions[i.Id] = position;
            if (!mPhysicsComponent.mIsGrounded[mPhysicsComponent.GetComponentIndex(entity).Id]) {
                continue;
            }

            mStepsSoundComponent.mDistanceSinceLastStep[i.Id] += distance;
            if (mStepsSoundComponent.mDistanceSinceLastStep[i.Id] >= STEP_ANGLE) {
                mStepsSoundComponent.mDistanceSinceLastStep[i.Id] = 0.0f;
                AudioPlayer.Instance.PlaySound(AudioClips.Instance.Step);
            }
        }
    }
}
