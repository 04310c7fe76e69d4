/*
 * Ages each lifetime by the frame time and destroys the entities whose lifetime reaches zero or
 * below, after the scan.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Destroys entities whose lifetime has run out.
/// </summary>
public class EntityLifetimeSystem : Processor {
    private Scene mScene;
    private EntityLifetimeComponent mEntityLifetimeComponent;
    /// <summary>
    /// Destroyed after the loop, since DestroyEntity removes components and could shift the slots
    /// being walked.
    /// </summary>
    private readonly List<Entity> mExpiredEntities = new List<Entity>();

    public EntityLifetimeSystem(Scene scene) {
        mScene = scene;
        mEntityLifetimeComponent = scene.GetComponent<EntityLifetimeComponent>();
    }

    public override void RunFrame() {
        for (var i = new ComponentManager<EntityLifetimeComponent>.Index(0); i < mEntityLifetimeComponent.GetComponentCount(); ++i) {
            mEntityLifetimeComponent.mLifetimeRemaining[i.Id] -= Time.deltaTime;
            // 0.05 s at 0.02 s frames: 0.03, 0.01, -0.01, so destroyed on the third.
            if (mEntityLifetimeComponent.mLifetimeRemaining[i.Id] <= 0.0f) {
                mExpiredEntities.Add(mEntityLifetimeComponent.GetOwner(i));
            }
        }

        foreach (var entity in mExpiredEntities) {
            mScene.GetEntityManager().DestroyEntity(entity);
        }
        mExpiredEntities.Clear();
    }
}
