using UnityEngine;

/// <summary>
/// Starts one of the player's death clips on a kill and one of its win clips when the level is
/// complete. It works on those events only, so its frame does nothing.
/// </summary>
public class PlayerAnimationSystem : Processor {
    private PlayerAnimationComponent mPlayerAnimationComponent;

    public PlayerAnimationSystem(Scene scene) {
        mPlayerAnimationComponent = scene.GetComponent<PlayerAnimationComponent>();
        scene.GetSystem<KillSystem>().OnPlayerKilled += OnPlayerKilled;
        scene.GetObject<LevelProgress>().OnComplete += OnLevelComplete;
    }

    public override void RunFrame() {
    }

    private void OnPlayerKilled(PlayerDeathInfo playerDeathInfo) {
        var index = mPlayerAnimationComponent.GetComponentIndex(playerDeathInfo.playerEntity);
        mPlayerAnimationComponent.mAnimators[index.Id].SetInteger("Death", Random.Range(1, AnimationInfo.DEATH_ANIMATIONS_COUNT + 1));
    }

    private void OnLevelComplete(int level) {
        for (var i = new ComponentManager<PlayerAnimationComponent>.Index(0); i < mPlayerAnimationComponent.GetComponentCount(); ++i) {
            mPlayerAnimationComponent.mAnimators[i.Id].SetInteger("LevelCompleted",
                Random.Range(1, AnimationInfo.LEVEL_COMPLETED_ANIMATIONS_COUNT + 1));
        }
    }
}
