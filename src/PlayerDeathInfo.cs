/*
 * Bundles the player entity, the obstacle entity, and that obstacle's type and index.
 */
using UnityEngine;

public struct PlayerDeathInfo
{
    public Entity playerEntity;
    public Entity obstacleEntity;
    public EntityType obstacleType;
    public int obstacleIndex;
}
