using Rewind;
using UnityEngine;
using State = InteractiveTutorialComponent.State;

/// <summary>
/// Walks level 1's tutorial states in order: freezes before the triangle (obstacle 1) until a tap,
/// then before the cart (obstacle 2) until a hold; a release before the top freezes the jump uncut
/// and asks again. An obstacle is gone once 15° behind the runner (or not there); then a released
/// touch and a last tap finish. Input passes from each freeze until the runner is past the obstacle.
/// </summary>
public class InteractiveTutorialSystem : Processor {
    private const float FREEZE_DISTANCE = 20.0f * Mathf.Deg2Rad;
    private const float LARGE_FREEZE_DISTANCE = 34.0f * Mathf.Deg2Rad;
    private const float PASSED_DISTANCE = 15.0f * Mathf.Deg2Rad;

    private readonly ComponentManager<InteractiveTutorialComponent>.Index mIndex = new ComponentManager<InteractiveTutorialComponent>.Index(0);
    private InteractiveTutorialComponent mTutorial;
    private PositionComponent mPositionComponent;
    private PlayerComponent mPlayerComponent;
    private PhysicsComponent mPhysicsComponent;
    private JumpComponent mJumpComponent;
    private IndexComponent mIndexComponent;
    private InteractionPointNotifier mNotifier;
    private Narrative mNarrative;
    private float mRunnerAngle;

    public InteractiveTutorialSystem(Scene scene) {
        mTutorial = scene.GetComponent<InteractiveTutorialComponent>();
        mPositionComponent = scene.GetComponent<PositionComponent>();
        mPlayerComponent = scene.GetComponent<PlayerComponent>();
        mPhysicsComponent = scene.GetComponent<PhysicsComponent>();
        mJumpComponent = scene.GetComponent<JumpComponent>();
        mIndexComponent = scene.GetComponent<IndexComponent>();
        mNotifier = scene.GetObject<InteractionPointNotifier>();
        mNarrative = scene.GetObject<Narrative>();
    }

    public override void RunFrame() {
        if (mTutorial.GetComponentCount().Id == 0) {
            return;
        }
        var runner = mPlayerComponent.GetOwner(new ComponentManager<PlayerComponent>.Index(0));
        mRunnerAngle = mPositionComponent.mPositions[mPositionComponent.GetComponentIndex(runner).Id].x;
        var physicsId = mPhysicsComponent.GetComponentIndex(runner).Id;
        var jumpId = mJumpComponent.GetComponentIndex(runner).Id;
        var input = InputManager.Instance;
        if (mTutorial.mInputActive[mIndex.Id] && Ahead(mTutorial.mInputDeactivationPosition[mIndex.Id]) < 0.0f) {
            // A press still pending when the span ends is dropped.
            mTutorial.mInputActive[mIndex.Id] = false;
            mJumpComponent.mJumpInfos[jumpId] &= ~JumpInfo.IsRequested;
        }

        switch (mTutorial.mStates[mIndex.Id]) {
            case State.WaitAndShowTapMessage:
                Go(Distance(1) < FREEZE_DISTANCE, State.FreezeBeforeObstacle, "Tap to jump!");
                break;
            case State.FreezeBeforeObstacle:
                Freeze(1, State.WaitForTap);
                break;
            case State.WaitForTap:
                Resume(State.WaitForObstacleToDisappear);
                break;
            case State.WaitForObstacleToDisappear:
                Go(IsGone(1), State.FreezeBeforeLargeObstacle);
                break;
            case State.FreezeBeforeLargeObstacle:
                if (mPhysicsComponent.mIsGrounded[physicsId] && Distance(2) < LARGE_FREEZE_DISTANCE) {
                    Freeze(2, State.WaitAndShowLongTapMessage);
                }
                break;
            case State.WaitAndShowLongTapMessage:
                Go(true, State.WaitForLongTap, "Hold to jump higher!");
                break;
            case State.WaitForLongTap:
            case State.InterruptedHighJump:
                Resume(State.WaitForHighJumpCompletion);
                break;
            case State.WaitForHighJumpCompletion:
                if (!mPhysicsComponent.mIsGrounded[physicsId] && mPhysicsComponent.mVerticalVelocities[physicsId] <= 0.0f) {
                    Go(true, State.WaitForLargeObstacleToDisappear);
                } else if (Go(!input.IsTouch(), State.InterruptedHighJump, "Hold longer to jump higher!")) {
                    // Keeps this frame's jump from being cut, so the next hold goes on with it.
                    mJumpComponent.mJumpInfos[jumpId] |= JumpInfo.WasRequested;
                    mNotifier.NotifyInteractionPointReached();
                }
                break;
            case State.WaitForLargeObstacleToDisappear:
                Go(IsGone(2), State.WaitForTouchRelease);
                break;
            case State.WaitForTouchRelease:
                Go(!input.IsTouch(), State.WaitForTapAfterObstacleDisappearance, "Well done! Tap to go on.");
                break;
            case State.WaitForTapAfterObstacleDisappearance:
                Go(input.IsTouchBegin(), State.Finished, string.Empty);
                break;
        }
    }

    // Moves on if the condition holds, showing the text if there is one.
    private bool Go(bool condition, State next, string text = null) {
        if (condition) {
            mTutorial.SetState(mIndex, next);
            if (text != null) {
                mNarrative.SetContents(NarrativeIcon.None, text);
            }
        }
        return condition;
    }

    private void Freeze(int obstacle, State next) {
        mTutorial.ActivateInput(mIndex, mRunnerAngle + Distance(obstacle) + PASSED_DISTANCE);
        Go(true, next);
        mNotifier.NotifyInteractionPointReached();
    }

    private void Resume(State next) {
        if (Go(InputManager.Instance.IsTouchBegin(), next, string.Empty)) {
            mNotifier.NotifyUserInteractionCompleted();
        }
    }

    // Gone: 15° behind the runner, or not there (NaN fails every comparison).
    private bool IsGone(int obstacle) {
        return !(Distance(obstacle) >= -PASSED_DISTANCE);
    }

    // The signed angle from the runner, in [-π, π), positive ahead; NaN stays NaN.
    private float Ahead(float angle) {
        return Math.Wrap(angle - mRunnerAngle + Mathf.PI, 2.0f * Mathf.PI) - Mathf.PI;
    }

    // How far ahead the obstacle with this IndexComponent value is, or NaN while there is none.
    private float Distance(int obstacle) {
        for (var i = new ComponentManager<IndexComponent>.Index(0); i < mIndexComponent.GetComponentCount(); ++i) {
            if (mIndexComponent.mIndices[i.Id] == obstacle) {
                return Ahead(mPositionComponent.mPositions[mPositionComponent.GetComponentIndex(mIndexComponent.GetOwner(i)).Id].x);
            }
        }
        return float.NaN;
    }
}
