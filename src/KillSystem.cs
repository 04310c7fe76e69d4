/*
 * The constructor fetches the player, collider, kill and index managers once. Each frame walks the
 * players and, for each, scans the entities its collider overlaps. An overlapped entity without a
 * kill component is skipped. The index component is optional. One notification ends the whole
 * frame, so later players and collisions are not checked that frame.
 */
using System;
using UnityEngine;

/// <summary>
/// Reports a player touching a deadly entity: the first such collision of the frame raises
/// OnPlayerKilled with the obstacle's type and index.
/// </summary>
public class KillSystem : Processor {
    /// <summary>
    /// PlayerAnimationSystem subscribes here to start a death clip for the reported player.
    /// </summary>
    public event Action<PlayerDeathInfo> OnPlayerKilled;

    private PlayerComponent mPlayerComponent;
    private ColliderComponent mColliderComponent;
    private KillComponent mKillComponent;
    private IndexComponent mIndexComponent;

    public KillSystem(Scene scene) {
        mPlayerComponent = scene.GetComponent<PlayerComponent>();
        mColliderComponent = scene.GetComponent<ColliderComponent>();
        mKillComponent = scene.GetComponent<KillComponent>();
        mIndexComponent = scene.GetComponent<IndexComponent>();
    }

    public override void RunFrame() {
        // Every player is looked up with GetComponentIndex, not the optional form, so each player
        // is expected to carry a collider.
        for (var i = new ComponentManager<PlayerComponent>.Index(0); i < mPlayerComponent.GetComponentCount(); ++i) {
            var playerEntity = mPlayerComponent.GetOwner(i);
            var colliderIndex = mColliderComponent.GetComponentIndex(playerEntity);
            foreach (var obstacleEntity in mColliderComponent.mCollisions[colliderIndex.Id]) {
                // The optional lookup lets non-deadly overlaps, such as rebounds, fall through to
                // the next collision.
                var killIndex = mKillComponent.GetComponentIndexOptional(obstacleEntity);
                if (!killIndex.IsValid()) {
                    continue;
                }

                // Without an index component the reported obstacleIndex is 0.
                var indexIndex = mIndexComponent.GetComponentIndexOptional(obstacleEntity);
                // The handlers destroy components, so nothing is read after this.
                NotifyPlayerKilled(new PlayerDeathInfo {
                    playerEntity = playerEntity,
                    obstacleEntity = obstacleEntity,
                    obstacleType = mKillComponent.mEntityTypes[killIndex.Id],
                    obstacleIndex = indexIndex.IsValid() ? mIndexComponent.mIndices[indexIndex.Id] : 0
                });
                // Returning rather than continuing matters: the handlers may have destroyed or
                // moved components these loops still index.
                return;
            }
        }
    }

    /// <summary>
    /// With no subscribers the death is dropped without effect.
    /// </summary>
    private void NotifyPlayerKilled(PlayerDeathInfo playerDeathInfo) {
        if (OnPlayerKilled != null) {
            OnPlayerKilled(playerDeathInfo);
        }
    }
}
