/*
 * Populates a scene for one level from LevelData: the player first, then the scripted game
 * elements, and for level 0 the interactive tutorial setup. Each element becomes an
 * EntityDefinition whose ranged values are drawn with Random.Range, with angles read in degrees
 * and stored in radians. Cannons are created at once through Factory.CreateEntity. Every other
 * type goes through a definition entity and a spawner, so it appears after a warning sign.
 */
using Normerix;
using Rewind;
using UnityEngine;

public struct LevelBuilder
{
    private int mLevelIndex;
    private LevelData mLevelData;
    private Scene mScene;

    public LevelBuilder(int levelIndex, LevelData levelData, Scene scene)
    {
        mLevelIndex = levelIndex;
        mLevelData = levelData;
        mScene = scene;
    }

    /// <summary>
    /// playerPosition is an angle in radians; the player and every element offset are placed
    /// relative to it.
    /// </summary>
    public void BuildLevel(float playerPosition)
    {
        LevelDefinition level = mLevelData.GetLevelDefinition(mLevelIndex);
        // Player must always be created first to avoid gravity
        // issues with 'player.isGrounded' being true at the center.
        SpawnPlayer(playerPosition, level.player);

        // An index at or beyond LevelCount still gets a player but no scripted elements.
        if (mLevelIndex < mLevelData.LevelCount)
        {
            SpawnElementsForScriptedLevel(playerPosition, level, mLevelData.GetLevelInfo(mLevelIndex).radius);
        }

        if (mLevelIndex > 0)
        {
            return; // This is the tutorial spot, skip this mechanism for other levels.
        }

        // Level 0 only: the spawner at component index 0 is moved 80 degrees ahead of the player,
        // so with playerPosition 0 its angle becomes about 1.396 radians. An entity carrying
        // InteractiveTutorialComponent is then added.
        Entity spawnerEntity = mScene.GetComponent<SpawnerComponent>().GetOwner(new ComponentManager<SpawnerComponent>.Index(0));
        PositionComponent positionComponent = mScene.GetComponent<PositionComponent>();
        ComponentManager<PositionComponent>.Index positionIndex = positionComponent.GetComponentIndex(spawnerEntity);

        positionComponent.mPositions[positionIndex.Id].x = playerPosition + Mathf.Deg2Rad * 80.0f;

        Entity interactiveTutorialEntity = mScene.GetEntityManager().CreateEntity();
        InteractiveTutorialComponent interactiveTutorial = mScene.GetComponent<InteractiveTutorialComponent>();
        interactiveTutorial.CreateComponent(interactiveTutorialEntity);
    }

    /// <summary>
    /// The speed range is read in degrees and converted to radians, for example 90 to 90 gives
    /// about 1.571. Jump and gravity values come from the jump settings, and the skin is the one
    /// currently selected in SkinState.
    /// </summary>
    void SpawnPlayer(float playerPosition, Player playerInfo)
    {
        PlayerDefinition playerDefinition = new PlayerDefinition
        {
            velocity = Random.Range(playerInfo.speed[0], playerInfo.speed[1]) * Mathf.Deg2Rad,
            scale = new Vector2(playerInfo.scale[0], playerInfo.scale[1]),

            jumpVelocity = playerInfo.jump.GetJumpVelocity(),
            jumpTerminationVelocity = playerInfo.jump.terminationVelocity,
            jumpSpeedIncreaseFactor = playerInfo.jump.jumpSpeedIncreaseFactor,

            raiseGravity = playerInfo.jump.GetRaiseGravity(),
            fallGravity = playerInfo.jump.GetFallGravity()
        };

        mScene.GetObject<Factory>().CreatePlayer(playerPosition, playerDefinition, SkinState.CurrentSkin);
    }


    void SpawnElementsForScriptedLevel(float position, LevelDefinition level, float levelRadius)
    {
        // Elements are numbered from 1, so obstacleIndex 0 is never assigned here.
        for (int i = 0; i < level.gameElements.Length; ++i)
        {
            GameElement gameElement = level.gameElements[i];
            SpawnElement(position, gameElement, i + 1, levelRadius);
        }
    }

    void SpawnElement(float playerPosition, GameElement gameElement, int elementIndex, float shapeRadius)
    {
        Factory factory = mScene.GetObject<Factory>();

        // Velocity is the negated speed draw, so a speed range of 20 to 40 degrees gives a value
        // between about -0.698 and -0.349 radians.
        EntityDefinition definition = new EntityDefinition
        {
            entityType = EntityUtils.GetEntityTypeFromString(gameElement.item),
            scale = CalculateRandomScale(gameElement.scale),
            velocity = -Random.Range(gameElement.movementSpeed[0], gameElement.movementSpeed[1]) * Mathf.Deg2Rad,

            // Reappearance
            entityLifetime = Random.Range(gameElement.lifespan[0], gameElement.lifespan[1]),
            appearanceDelay = gameElement.indicator.delay,
            reappearanceDelay = Random.Range(gameElement.reappearance.delay[0], gameElement.reappearance.delay[1]),
            reappearanceCount = Random.Range(gameElement.reappearance.count[0], gameElement.reappearance.count[1]),

            // Indicator
            indicatorDuration = Random.Range(gameElement.indicator.lifespan[0], gameElement.indicator.lifespan[1]),
            indicatorBlinkIntervals = new BlinkInterval { on = gameElement.indicator.blinkSpeed[0], off = gameElement.indicator.blinkSpeed[1] },

            // Jump
            raiseGravity = gameElement.jump.GetRaiseGravity(),
            fallGravity = gameElement.jump.GetFallGravity(),
            jumpVelocity = gameElement.jump.GetJumpVelocity(),
            jumpTerminationVelocity = gameElement.jump.terminationVelocity,
            jumpSpeedIncreaseFactor = gameElement.jump.jumpSpeedIncreaseFactor,
            jumpDelayInterval = gameElement.jump.jumpDelayInterval,

            // Projectile
            projectileSpawningInterval = Random.Range(gameElement.projectile.shootingInterval[0], gameElement.projectile.shootingInterval[1]),
            projectileVelocity = Random.Range(gameElement.projectile.velocity[0], gameElement.projectile.velocity[1]),
            projectileScale = CalculateRandomScale(gameElement.projectile.scale),

            obstacleIndex = elementIndex
        };

        // The offset range is in degrees from the player, converted to radians, added to
        // playerPosition and wrapped by Math.Wrap against a full turn of 2π.
        float elementPosition = Math.Wrap(playerPosition + Random.Range(gameElement.position[0], gameElement.position[1]) * Mathf.Deg2Rad, Mathf.PI*2.0f);

        // Ground types wait behind a spawner and warning sign; any other type is created
        // immediately.
        if (IsGroundEntity(definition.entityType))
        {
            Entity definitionEntity = factory.CreateDefinitionEntity(definition);
            factory.CreateSpawner(elementPosition, definitionEntity);
        }
        else
        {
            // Non-ground entities sit at 4 percent of the level radius rather than on the ground;
            // with radius 10 that is 0.04 × 10 = 0.4.
            Entity entity = factory.CreateEntity(definition, new Vector2(elementPosition, 0.04f * shapeRadius));
            if (!entity.IsValid())
            {
                return;
            }
            var facingComponent = mScene.GetComponent<FacingComponent>();
            var facingIndex = facingComponent.GetComponentIndexOptional(entity);
            if (facingIndex.IsValid())
            {
                facingComponent.mFacings[facingIndex.Id] = Facing.OUTWARDS;
            }
        }
    }

    /// <summary>
    /// Every type except Cannon counts as a ground entity.
    /// </summary>
    bool IsGroundEntity(EntityType entityType)
    {
        return entityType != EntityType.Cannon;
    }

    /// <summary>
    /// Width is drawn from its range, and height reuses the width unless a height range is given,
    /// keeping the shape uniform. With a width range of 1 to 2 drawing 1.5 and an empty height, the
    /// result is (1.5, 1.5).
    /// </summary>
    Vector2 CalculateRandomScale(Scale scale)
    {
        float width = Random.Range(scale.width[0], scale.width[1]);
        float height = width;

        if (scale.height.Length > 0)
        {
            height = Random.Range(scale.height[0], scale.height[1]);
        }

        return new Vector2(width, height);
    }
}
