/*
 * Each frame it counts every NPC's timer down by Time.deltaTime. A timer at or below zero gets one
 * interval added back, and the owner's jump component gets both request flags set.
 */
using UnityEngine;

/// <summary>
/// Makes the jumping obstacles press and hold jump every jump delay interval.
/// </summary>
public class NpcInputSystem : Processor {
    private NpcInputComponent mNpcInputComponent;
    private JumpComponent mJumpComponent;

    public NpcInputSystem(Scene scene) {
        mNpcInputComponent = scene.GetComponent<NpcInputComponent>();
        mJumpComponent = scene.GetComponent<JumpComponent>();
    }

    public override void RunFrame() {
        for (var i = new ComponentManager<NpcInputComponent>.Index(0); i < mNpcInputComponent.GetComponentCount(); ++i) {
            mNpcInputComponent.mTimeToNextJump[i.Id] -= Time.deltaTime;
            if (mNpcInputComponent.mTimeToNextJump[i.Id] > 0.0f) {
                continue;
            }
            // Adding instead of resetting keeps the overshoot: interval 2 and timer −0.03 give
            // 1.97, so presses stay on a 2 s rhythm.
            mNpcInputComponent.mTimeToNextJump[i.Id] += mNpcInputComponent.mJumpDelayInterval[i.Id];

            var jumpIndex = mJumpComponent.GetComponentIndex(mNpcInputComponent.GetOwner(i));
            // OR-ing keeps the other JumpInfo bits; GetComponentIndex means each NPC needs a jump
            // component.
            mJumpComponent.mJumpInfos[jumpIndex.Id] |= JumpInfo.IsRequested | JumpInfo.WasRequested;
        }
    }
}
