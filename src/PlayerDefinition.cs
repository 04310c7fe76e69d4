/*
 * Holds the player's tuning values: speed, scale, jump velocities, jump speed factor and the rise
 * and fall gravities.
 */
using UnityEngine;

public struct PlayerDefinition
{
    public float velocity;
    public Vector2 scale;
    public float jumpVelocity;
    public float jumpTerminationVelocity;
    public float jumpSpeedIncreaseFactor;
    public float raiseGravity;
    public float fallGravity;
}
