/*
 * Keeps per-cannon settings and a countdown in parallel arrays indexed by component id. Creation
 * zeroes all four, and MoveComponent copies all four so they stay aligned. ProjectileSpawnerSystem
 * reads and updates them.
 */
using UnityEngine;

/// <summary>
/// A cannon fires a projectile of the given velocity and scale every spawn interval.
/// </summary>
public class ProjectileSpawnerComponent : ComponentManager<ProjectileSpawnerComponent> {
    public float[] mSpawnInterval;
    /// <summary>
    /// Passed to the projectile as its velocity; its absolute value also sets the projectile's
    /// lifetime.
    /// </summary>
    public float[] mProjectileVelocity;
    /// <summary>
    /// Handed unchanged to the factory as the projectile's scale; zero until set.
    /// </summary>
    public Vector2[] mProjectileScale;
    /// <summary>
    /// Starts at 0, so a cannon fires on its first processed frame unless this is set first.
    /// </summary>
    public float[] mTimeToNextSpawn;

    public ProjectileSpawnerComponent(Scene scene, int capacity) : base(scene, capacity) {
        mSpawnInterval = new float[capacity];
        mProjectileVelocity = new float[capacity];
        mProjectileScale = new Vector2[capacity];
        mTimeToNextSpawn = new float[capacity];
    }

    protected override void OnComponentCreated(Index index) {
        mSpawnInterval[index.Id] = 0.0f;
        mProjectileVelocity[index.Id] = 0.0f;
        mProjectileScale[index.Id] = Vector2.zero;
        mTimeToNextSpawn[index.Id] = 0.0f;
    }

    protected override void MoveComponent(Index source, Index target) {
        mSpawnInterval[target.Id] = mSpawnInterval[source.Id];
        mProjectileVelocity[target.Id] = mProjectileVelocity[source.Id];
        mProjectileScale[target.Id] = mProjectileScale[source.Id];
        mTimeToNextSpawn[target.Id] = mTimeToNextSpawn[source.Id];
    }
}
