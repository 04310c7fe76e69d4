/*
 * Collects an entity's settings in one struct: its type, size, motion, timing, indicator blinking,
 * jump physics, projectile settings and obstacle index.
 */
using UnityEngine;

public struct EntityDefinition
{
    public EntityType entityType;
    public Vector2 scale;
    public float velocity;
    public float entityLifetime;
    public float appearanceDelay;
    public float reappearanceDelay;
    public int reappearanceCount;
    public float indicatorDuration;
    /// <summary>
    /// Nested BlinkInterval holding the indicator's on and off values.
    /// </summary>
    public BlinkInterval indicatorBlinkIntervals;
    public float raiseGravity;
    public float fallGravity;
    public float jumpVelocity;
    public float jumpTerminationVelocity;
    public float jumpSpeedIncreaseFactor;
    public float jumpDelayInterval;
    public float projectileSpawningInterval;
    public float projectileVelocity;
    public Vector2 projectileScale;
    public int obstacleIndex;
}
