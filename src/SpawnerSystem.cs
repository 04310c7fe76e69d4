/*
 * Each frame, every spawner component first counts down its appearance delay and does nothing else
 * while that delay is positive. Once the delay is used up, the owner gets a blink component the
 * first time only, with the current time and the blink intervals of its definition entity, and its
 * warning delay starts counting down. Spawners whose warning delay reaches zero or below are
 * collected during the loop and handled after it. For each of them the Factory creates the
 * definition's entity at the spawner's position, the spawner's facing is copied onto it, and the
 * spawner entity is destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs the warning signs: hidden for the appearance delay, then blinking for the warning delay,
/// then the sign gives way to the entity of its definition, facing the same way.
/// </summary>
public class SpawnerSystem : Processor {
    private Scene mScene;
    private SpawnerComponent mSpawnerComponent;
    private BlinkComponent mBlinkComponent;
    private EntityDefinitionComponent mEntityDefinitionComponent;
    private PositionComponent mPositionComponent;
    private FacingComponent mFacingComponent;
    private Factory mFactory;
    private readonly List<Entity> mSpawnersDone = new List<Entity>();

    /// <summary>
    /// Scene's GetComponent and GetObject index dictionaries, so every one of these component
    /// managers and the Factory must be added to the scene before this system is built, or this
    /// constructor throws.
    /// </summary>
    public SpawnerSystem(Scene scene) {
        mScene = scene;
        mSpawnerComponent = scene.GetComponent<SpawnerComponent>();
        mBlinkComponent = scene.GetComponent<BlinkComponent>();
        mEntityDefinitionComponent = scene.GetComponent<EntityDefinitionComponent>();
        mPositionComponent = scene.GetComponent<PositionComponent>();
        mFacingComponent = scene.GetComponent<FacingComponent>();
        mFactory = scene.GetObject<Factory>();
    }

    public override void RunFrame() {
        var deltaTime = Time.deltaTime;
        for (var i = new ComponentManager<SpawnerComponent>.Index(0); i < mSpawnerComponent.GetComponentCount(); ++i) {
            // Only the frames that start with a positive delay are skipped. A delay of 0.03 with
            // frames of 0.016 gives 0.014, then -0.002 on the second frame, and the warning starts
            // on the third. The overshoot is not taken off the warning delay.
            if (mSpawnerComponent.mRemainingAppearanceDelay[i.Id] > 0.0f) {
                mSpawnerComponent.mRemainingAppearanceDelay[i.Id] -= deltaTime;
                continue;
            }

            var entity = mSpawnerComponent.GetOwner(i);
            // The blink component is only added on the first frame past the appearance delay. On
            // later frames its valid index skips this block.
            if (!mBlinkComponent.GetComponentIndexOptional(entity).IsValid()) {
                var definitionEntity = mSpawnerComponent.mDefinitionEntities[i.Id];
                var blinkIndex = mBlinkComponent.CreateComponent(entity);
                mBlinkComponent.mCreationTime[blinkIndex.Id] = Time.time;
                mBlinkComponent.mBlinkIntervals[blinkIndex.Id] = mEntityDefinitionComponent.mEntityDefinitions[
                    mEntityDefinitionComponent.GetComponentIndex(definitionEntity).Id].indicatorBlinkIntervals;
            }

            // The warning countdown starts in the same frame as the blink. A warning delay left at
            // its created value of 0 ends after that one frame.
            mSpawnerComponent.mRemainingWarningDelay[i.Id] -= deltaTime;
            if (mSpawnerComponent.mRemainingWarningDelay[i.Id] <= 0.0f) {
                mSpawnersDone.Add(entity);
            }
        }

        foreach (var spawnerEntity in mSpawnersDone) {
            var definitionEntity = mSpawnerComponent.mDefinitionEntities[mSpawnerComponent.GetComponentIndex(spawnerEntity).Id];
            var position = mPositionComponent.mPositions[mPositionComponent.GetComponentIndex(spawnerEntity).Id];
            var facing = mFacingComponent.mFacings[mFacingComponent.GetComponentIndex(spawnerEntity).Id];
            var entity = mFactory.CreateEntity(definitionEntity, position);
            // If the Factory returns an invalid entity, no facing is copied, but the spawner is
            // still destroyed below.
            if (entity.IsValid()) {
                mFacingComponent.mFacings[mFacingComponent.GetComponentIndex(entity).Id] = facing;
            }
            mScene.GetEntityManager().DestroyEntity(spawnerEntity);
        }
        // The list is kept as a field and cleared here, so it is empty when the next frame starts.
        mSpawnersDone.Clear();
    }
}
