/*
 * Each frame it counts every cannon's timer down. When a timer reaches zero or below, it adds one
 * interval back and asks the Factory for a projectile at the cannon's full position, both angle
 * and radius. It then copies the cannon's facing to the new entity, which ProjectileSystem uses to
 * choose the direction along the radius.
 */
using UnityEngine;

/// <summary>
/// Fires a projectile from each cannon every spawn interval, facing as the cannon, with a lifetime
/// just long enough to cross the ring.
/// </summary>
public class ProjectileSpawnerSystem : Processor {
    private ProjectileSpawnerComponent mProjectileSpawnerComponent;
    private PositionComponent mPositionComponent;
    private FacingComponent mFacingComponent;
    private LevelShape mLevelShape;
    private Factory mFactory;

    public ProjectileSpawnerSystem(Scene scene) {
        mProjectileSpawnerComponent = scene.GetComponent<ProjectileSpawnerComponent>();
        mPositionComponent = scene.GetComponent<PositionComponent>();
        mFacingComponent = scene.GetComponent<FacingComponent>();
        mLevelShape = scene.GetObject<LevelShape>();
        mFactory = scene.GetObject<Factory>();
    }

    public override void RunFrame() {
        for (var i = new ComponentManager<ProjectileSpawnerComponent>.Index(0); i < mProjectileSpawnerComponent.GetComponentCount(); ++i) {
            mProjectileSpawnerComponent.mTimeToNextSpawn[i.Id] -= Time.deltaTime;
            if (mProjectileSpawnerComponent.mTimeToNextSpawn[i.Id] > 0.0f) {
                continue;
            }
            // The carried overshoot keeps the rhythm: interval 1.5 and timer −0.02 give 1.48; at
            // most one projectile fires per cannon per frame.
            mProjectileSpawnerComponent.mTimeToNextSpawn[i.Id] += mProjectileSpawnerComponent.mSpawnInterval[i.Id];

            var entity = mProjectileSpawnerComponent.GetOwner(i);
            var velocity = mProjectileSpawnerComponent.mProjectileVelocity[i.Id];
            // Lifetime is radius over speed: radius 5 and velocity −2.5 give 2 s, the time to
            // travel one radius.
            var projectileEntity = mFactory.CreateEntity(new EntityDefinition {
                entityType = EntityType.Projectile,
                velocity = velocity,
                scale = mProjectileSpawnerComponent.mProjectileScale[i.Id],
                entityLifetime = mLevelShape.Radius / Mathf.Abs(velocity)
            }, mPositionComponent.mPositions[mPositionComponent.GetComponentIndex(entity).Id]);
            // The factory can return an invalid entity; then nothing is fired, yet the cannon
            // still waits a full interval.
            if (projectileEntity.IsValid()) {
                // Set after creation, so it replaces whatever facing the factory gave the
                // projectile.
                mFacingComponent.mFacings[mFacingComponent.GetComponentIndex(projectileEntity).Id] =
                    mFacingComponent.mFacings[mFacingComponent.GetComponentIndex(entity).Id];
            }
        }
    }
}
