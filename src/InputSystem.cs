using UnityEngine;

/// <summary>
/// Turns the player's touches into jump requests: a touch begin requests a jump, kept until a jump
/// uses it; a held touch keeps the jump high. Until the interactive tutorial is finished, touches
/// count only while it lets input through.
/// </summary>
public class InputSystem : Processor {
    private InputComponent mInputComponent;
    private JumpComponent mJumpComponent;
    private InteractiveTutorialComponent mInteractiveTutorialComponent;

    public InputSystem(Scene scene) {
        mInputComponent = scene.GetComponent<InputComponent>();
        mJumpComponent = scene.GetComponent<JumpComponent>();
        mInteractiveTutorialComponent = scene.GetComponent<InteractiveTutorialComponent>();
    }

    public override void RunFrame() {
        var inputManager = InputManager.Instance;
        var isAllowed = IsInputAllowed();
        for (var i = new ComponentManager<InputComponent>.Index(0); i < mInputComponent.GetComponentCount(); ++i) {
            var jumpIndex = mJumpComponent.GetComponentIndex(mInputComponent.GetOwner(i));
            var jumpInfo = mJumpComponent.mJumpInfos[jumpIndex.Id] & ~(JumpInfo.IsAllowed | JumpInfo.WasRequested);
            if (isAllowed) {
                jumpInfo |= JumpInfo.IsAllowed;
                if (inputManager.IsTouchBegin()) {
                    jumpInfo |= JumpInfo.IsRequested;
                }
            }
            if (inputManager.IsTouch()) {
                jumpInfo |= JumpInfo.WasRequested;
            }
            mJumpComponent.mJumpInfos[jumpIndex.Id] = jumpInfo;
        }
    }

    private bool IsInputAllowed() {
        if (mInteractiveTutorialComponent.GetComponentCount().Id == 0) {
            return true;
        }

        var index = new ComponentManager<InteractiveTutorialComponent>.Index(0);
        return mInteractiveTutorialComponent.mStates[index.Id] == InteractiveTutorialComponent.State.Finished ||
            mInteractiveTutorialComponent.mInputActive[index.Id];
    }
}
