/*
 * Works in two passes. The first decrements every lifetime and collects the owners that have run
 * out. The second reads each expired entity's definition and angle, destroys the entity, and may
 * spend one reappearance on a spawner. Destroying entities during the first loop would shift
 * components under its running index, so expiries are gathered first.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Removes entities at the end of their lifetime. While their definition has reappearances left,
/// one is used and a spawner at the same angle brings the entity back after the reappearance
/// delay, with its warning sign again.
/// </summary>
public class ReappearanceSystem : Processor {
    private Scene mScene;
    private ReappearanceComponent mReappearanceComponent;
    private EntityDefinitionComponent mEntityDefinitionComponent;
    private PositionComponent mPositionComponent;
    private SpawnerComponent mSpawnerComponent;
    private Factory mFactory;
    /// <summary>
    /// Kept across frames and cleared at the end of each RunFrame, so it is empty when the next
    /// frame starts.
    /// </summary>
    private readonly List<Entity> mExpiredEntities = new List<Entity>();

    public ReappearanceSystem(Scene scene) {
        mScene = scene;
        mReappearanceComponent = scene.GetComponent<ReappearanceComponent>();
        mEntityDefinitionComponent = scene.GetComponent<EntityDefinitionComponent>();
        mPositionComponent = scene.GetComponent<PositionComponent>();
        mSpawnerComponent = scene.GetComponent<SpawnerComponent>();
        mFactory = scene.GetObject<Factory>();
    }

    public override void RunFrame() {
        for (var i = new ComponentManager<ReappearanceComponent>.Index(0); i < mReappearanceComponent.GetComponentCount(); ++i) {
            mReappearanceComponent.mLifetimeRemaining[i.Id] -= Time.deltaTime;
            if (mReappearanceComponent.mLifetimeRemaining[i.Id] <= 0.0f) {
                mExpiredEntities.Add(mReappearanceComponent.GetOwner(i));
            }
        }

        foreach (var entity in mExpiredEntities) {
            // Both reads come before DestroyEntity because the entity's components are gone after
            // it.
            var definitionEntity = mReappearanceComponent.mDefinitionEntities[mReappearanceComponent.GetComponentIndex(entity).Id];
            var angle = mPositionComponent.mPositions[mPositionComponent.GetComponentIndex(entity).Id].x;
            mScene.GetEntityManager().DestroyEntity(entity);

            // The definition entity outlives the destroyed entity, so its count is shared by every
            // appearance made from it.
            var definitionIndex = mEntityDefinitionComponent.GetComponentIndex(definitionEntity);
            // A count of 2 brings the entity back twice; the third expiry removes it for good.
            if (mEntityDefinitionComponent.mEntityDefinitions[definitionIndex.Id].reappearanceCount <= 0) {
                continue;
            }

            mEntityDefinitionComponent.mEntityDefinitions[definitionIndex.Id].reappearanceCount--;
            var spawnerEntity = mFactory.CreateSpawner(angle, definitionEntity);
            // If no spawner is created, the reappearance is still used up, since the count was
            // already decremented.
            if (spawnerEntity.IsValid()) {
                mSpawnerComponent.mRemainingAppearanceDelay[mSpawnerComponent.GetComponentIndex(spawnerEntity).Id] =
                    mEntityDefinitionComponent.mEntityDefinitions[definitionIndex.Id].reappearanceDelay;
            }
        }
        // Clearing here stops an expired entity being destroyed again next frame.
        mExpiredEntities.Clear();
    }
}
