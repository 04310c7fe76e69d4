/*
 * Builds game entities for a Scene. Each Create method asks EntityUtils for an entity with a fixed
 * set of component types, instantiates the matching prefab under mParentNode, and writes the
 * transform and a polar position (x an angle, y a radius) into PositionComponent. It then fills
 * whichever other component arrays the entity owns from a definition. Init must hand over the
 * scene before any Create call. Delayed obstacles use a separate entity for their definition:
 * CreateDefinitionEntity stores it, CreateSpawner places a hidden warning sign that points at it,
 * and CreateEntity(Entity, Vector2) builds the obstacle from it.
 */
using Rewind;
using System;
using System.Collections.Generic;
using UnityEngine;

public class Factory : MonoBehaviour
{
    /// <summary>
    /// Set only by Init; every Create method and helper reads it, so Init has to run first.
    /// </summary>
    Scene mScene;

    /// <summary>
    /// Holds the Player prefab plus the Entities and WarningSigns tables, which are indexed by the
    /// integer value of an EntityType.
    /// </summary>
    [SerializeField] Prefabs mPrefabs;
    /// <summary>
    /// Skins is indexed by the integer value of a Skin; each entry's hierarchy is merged into the
    /// player object by ApplySkin.
    /// </summary>
    [SerializeField] SkinsHolder mSkins;
    /// <summary>
    /// Parent for every object the Create methods instantiate; CreatePlayerGameObject takes its
    /// parent as an argument instead.
    /// </summary>
    [SerializeField] Transform mParentNode;

    /// <summary>
    /// Component sets used by CreateEntity, indexed by the integer value of the definition's entity
    /// type, so the row order has to match the EntityType values. Only rows holding
    /// ReappearanceComponent get a lifetime and definition link in CreateEntity(Entity, Vector2),
    /// and the Projectile and Rebound rows carry no IndexComponent, so obstacleIndex is not stored
    /// for them.
    /// </summary>
    readonly List<Type[]> COMPONENTS_PER_ENTITY_TYPE = new List<Type[]>
    {
        // Triangle
        new Type[] { typeof(PositionComponent), typeof(FacingComponent),
                     typeof(ColliderComponent),
                     typeof(ReappearanceComponent), typeof(KillComponent), typeof(IndexComponent) },

        // Circle
        new Type[] { typeof(PositionComponent), typeof(MovementComponent),
                     typeof(PhysicsComponent), typeof(FacingComponent),
                     typeof(ColliderComponent), typeof(JumpComponent),
                     typeof(NpcInputComponent), typeof(KillComponent), typeof(IndexComponent) },

        // Rectangle
        new Type[] { typeof(PositionComponent), typeof(MovementComponent),
                     typeof(FacingComponent), typeof(ColliderComponent), typeof(KillComponent), typeof(IndexComponent) },

        // Cannon
        new Type[] { typeof(PositionComponent), typeof(MovementComponent), typeof(FacingComponent),
                     typeof(ColliderComponent), typeof(KillComponent), typeof(ProjectileSpawnerComponent), typeof(IndexComponent) },

        // Projectile
        new Type[] { typeof(PositionComponent), typeof(FacingComponent), typeof(ProjectileComponent),
                     typeof(ColliderComponent), typeof(KillComponent), typeof(EntityLifetimeComponent) },

        // PerimeterCannon
        new Type[] { typeof(PositionComponent), typeof(MovementComponent), typeof(FacingComponent),
                     typeof(ColliderComponent), typeof(KillComponent), typeof(ProjectileSpawnerComponent), typeof(IndexComponent) },

        // Rebound
        new Type[] { typeof(PositionComponent), typeof(FacingComponent),
                     typeof(ColliderComponent),
                     typeof(ReappearanceComponent), typeof(ReboundComponent) }
    };

    /// <summary>
    /// The factory only keeps this reference; it must be set before any entity is created.
    /// </summary>
    public void Init(Scene scene)
    {
        mScene = scene;
    }

    public Prefabs Prefabs
    {
        get { return mPrefabs; }
    }

    /// <summary>
    /// Instantiates the player prefab at position with no rotation under parentNode, then merges
    /// the chosen skin into it. Only the GameObject is made here; no entity is created.
    /// </summary>
    public GameObject CreatePlayerGameObject(Vector3 position, Transform parentNode, Skin skin)
    {
        GameObject player = Instantiate(mPrefabs.Player, position, Quaternion.identity, parentNode);

        // The skin enum value is used directly as an index, so Skins needs an entry for every Skin
        // value passed in.
        Transform skinTransform = mSkins.Skins[(int)skin].transform;
        ApplySkin(player.transform, skinTransform);

        return player;
    }

    /// <summary>
    /// Creates the controllable player at the given angle on the level's ground radius, taking
    /// velocity, scale, gravities and jump values from playerDefinition. The visual object, its
    /// Animator and its dirt trail ParticleSystem are bound into the component arrays, and
    /// LineFillerSystem snaps the entity once all of that is set.
    /// </summary>
    public Entity CreatePlayer(float position, PlayerDefinition playerDefinition, Skin skin)
    {
        Entity entity = EntityUtils.CreateEntityWithComponents(mScene, new Type[]
        {
            typeof(PlayerComponent), typeof(PositionComponent),
            typeof(ColliderComponent),
            typeof(MovementComponent), typeof(PhysicsComponent), typeof(FacingComponent),
            typeof(JumpComponent), typeof(LineFillerComponent), typeof(InputComponent),
            typeof(PlayerAnimationComponent), typeof(DirtTrailComponent), typeof(StepsSoundComponent)
        });

        // When the entity cannot be created the invalid entity is returned unchanged and no
        // GameObject is instantiated.
        if (!entity.IsValid())
        {
            return entity;
        }

        PositionComponent positionComponent = mScene.GetComponent<PositionComponent>();
        ComponentManager<PositionComponent>.Index positionIndex = positionComponent.GetComponentIndex(entity);

        MovementComponent movementComponent = mScene.GetComponent<MovementComponent>();
        ComponentManager<MovementComponent>.Index movementIndex = movementComponent.GetComponentIndex(entity);
        movementComponent.mPerimeterVelocities[movementIndex.Id] = playerDefinition.velocity;

        // This world position only seeds the transform; the entity's own position is the polar
        // value written into mPositions below.
        GameObject playerGameObject = CreatePlayerGameObject(new Vector3(1000, 1000, 1000), mParentNode, skin);

        Vector2 playerScale = playerDefinition.scale;
        // A negative perimeter velocity mirrors the object horizontally: with velocity -0.5 and
        // scale (1, 1), the local scale becomes (-1, 1, 1).
        if (movementComponent.mPerimeterVelocities[movementIndex.Id] < 0)
        {
            playerScale.x *= -1;
        }

        playerGameObject.transform.localScale = Scale2ToScale3(playerScale);
        // The transform has to be stored before InitCollisionComponents, which finds Collision
        // objects through it.
        positionComponent.mTransforms[positionIndex.Id] = playerGameObject.transform;
        positionComponent.mPositions[positionIndex.Id] = CalculateGroundPosition(position);

        PlayerAnimationComponent playerAnimationComponent = mScene.GetComponent<PlayerAnimationComponent>();
        ComponentManager<PlayerAnimationComponent>.Index playerAnimationIndex = playerAnimationComponent.GetComponentIndex(entity);
        // Takes the first Animator in the hierarchy, which can come from the prefab or from a node
        // added by the skin.
        playerAnimationComponent.mAnimators[playerAnimationIndex.Id] = playerGameObject.transform.GetComponentInChildren<Animator>();

        InitCollisionComponents(entity);

        // Physics
        PhysicsComponent physicsComponent = mScene.GetComponent<PhysicsComponent>();
        ComponentManager<PhysicsComponent>.Index physicsComponentIndex = physicsComponent.GetComponentIndex(entity);
        physicsComponent.mRaiseGravities[physicsComponentIndex.Id] = playerDefinition.raiseGravity;
        physicsComponent.mFallGravities[physicsComponentIndex.Id] = playerDefinition.fallGravity;

        // Jump
        JumpComponent jumpComponent = mScene.GetComponent<JumpComponent>();
        ComponentManager<JumpComponent>.Index jumpComponentIndex = jumpComponent.GetComponentIndex(entity);
        jumpComponent.mJumpVelocity[jumpComponentIndex.Id] = playerDefinition.jumpVelocity;
        jumpComponent.mJumpTerminationVelocity[jumpComponentIndex.Id] = playerDefinition.jumpTerminationVelocity;
        jumpComponent.mJumpSpeedIncreaseFactor[jumpComponentIndex.Id] = playerDefinition.jumpSpeedIncreaseFactor;

        // Dirt trail
        DirtTrailComponent dirtTrailComponent = mScene.GetComponent<DirtTrailComponent>();
        ComponentManager<DirtTrailComponent>.Index dirtTrailComponentIndex = dirtTrailComponent.GetComponentIndex(entity);
        dirtTrailComponent.mParticleSystems[dirtTrailComponentIndex.Id] = playerGameObject.GetComponentInChildren<ParticleSystem>();

        // Runs last, after position, velocity, physics and jump values are in place.
        mScene.GetSystem<LineFillerSystem>().Snap(entity);

        return entity;
    }

    /// <summary>
    /// Creates a bare entity whose only component holds entityDefinition, so spawners and
    /// reappearing obstacles can refer to the definition through an entity.
    /// </summary>
    public Entity CreateDefinitionEntity(EntityDefinition entityDefinition)
    {
        Entity definitionEntity = mScene.GetEntityManager().CreateEntity();

        if (!definitionEntity.IsValid())
        {
            return definitionEntity;
        }

        EntityDefinitionComponent definitionComponent = mScene.GetComponent<EntityDefinitionComponent>();
        ComponentManager<EntityDefinitionComponent>.Index definitionIndex = definitionComponent.CreateComponent(definitionEntity);
        // If the component cannot be created, the empty entity is destroyed rather than left
        // behind, and Invalid is returned.
        if (!definitionIndex.IsValid())
        {
            mScene.GetEntityManager().DestroyEntity(definitionEntity);
            return Entity.Invalid();
        }

        definitionComponent.mEntityDefinitions[definitionIndex.Id] = entityDefinition;

        return definitionEntity;
    }

    /// <summary>
    /// Places a hidden warning sign for a delayed obstacle at the given angle on the ground radius.
    /// The sign prefab is picked by the definition's entity type, and the spawner keeps
    /// definitionEntity plus countdowns starting at appearanceDelay and indicatorDuration.
    /// </summary>
    public Entity CreateSpawner(float position, Entity definitionEntity)
    {
        Entity entity = EntityUtils.CreateEntityWithComponents(mScene, new Type[]
            {
                typeof(PositionComponent), typeof(FacingComponent), typeof(SpawnerComponent),
                typeof(ColliderComponent)
            });

        if (!entity.IsValid())
        {
            return entity;
        }

        EntityDefinitionComponent definitionComponent = mScene.GetComponent<EntityDefinitionComponent>();
        ComponentManager<EntityDefinitionComponent>.Index definitionIndex = definitionComponent.GetComponentIndex(definitionEntity);
        EntityDefinition entityDefinition = definitionComponent.mEntityDefinitions[definitionIndex.Id];

        PositionComponent positionComponent = mScene.GetComponent<PositionComponent>();
        ComponentManager<PositionComponent>.Index positionIndex = positionComponent.GetComponentIndex(entity);

        GameObject gameObject = Instantiate(mPrefabs.WarningSigns[(int)entityDefinition.entityType], mParentNode);

        DisableSprites(gameObject);

        positionComponent.mTransforms[positionIndex.Id] = gameObject.transform;
        positionComponent.mPositions[positionIndex.Id] = CalculateGroundPosition(position);

        gameObject.transform.localScale = entityDefinition.scale;

        // Called after the transform is stored, since it reads the transform back from
        // PositionComponent.
        InitCollisionComponents(entity);

        SpawnerComponent spawnerComponent = mScene.GetComponent<SpawnerComponent>();
        ComponentManager<SpawnerComponent>.Index spawnerIndex = spawnerComponent.GetComponentIndex(entity);
        spawnerComponent.mDefinitionEntities[spawnerIndex.Id] = definitionEntity;
        spawnerComponent.mRemainingAppearanceDelay[spawnerIndex.Id] = entityDefinition.appearanceDelay;
        spawnerComponent.mRemainingWarningDelay[spawnerIndex.Id] = entityDefinition.indicatorDuration;

        return entity;
    }

    /// <summary>
    /// Builds the obstacle described by a definition entity at a (angle, radius) position. If the
    /// new entity's type includes ReappearanceComponent, its remaining lifetime is set from
    /// entityLifetime and it keeps definitionEntity as a link back to the same definition.
    /// </summary>
    public Entity CreateEntity(Entity definitionEntity, Vector2 position)
    {
        EntityDefinitionComponent definitionComponent = mScene.GetComponent<EntityDefinitionComponent>();
        ComponentManager<EntityDefinitionComponent>.Index definitionIndex = definitionComponent.GetComponentIndex(definitionEntity);
        EntityDefinition definition = definitionComponent.mEntityDefinitions[definitionIndex.Id];

        Entity entity = CreateEntity(definition, position);

        if (!entity.IsValid())
        {
            return entity;
        }

        ReappearanceComponent reappearanceComponent = mScene.GetComponent<ReappearanceComponent>();
        // The optional lookup yields an invalid index for types without ReappearanceComponent,
        // which then skip this block.
        var reappearanceIndex = reappearanceComponent.GetComponentIndexOptional(entity);
        if (reappearanceIndex.IsValid())
        {
            reappearanceComponent.mLifetimeRemaining[reappearanceIndex.Id] = definition.entityLifetime;
            reappearanceComponent.mDefinitionEntities[reappearanceIndex.Id] = definitionEntity;
        }

        return entity;
    }

    /// <summary>
    /// Creates an entity with the component row for entityDefinition.entityType and the prefab at
    /// the same index in Prefabs.Entities. The position is stored as given rather than moved onto
    /// the ground radius. Each later block looks a component up with GetComponentIndexOptional and
    /// fills it only when the type's row includes that component.
    /// </summary>
    public Entity CreateEntity(EntityDefinition entityDefinition, Vector2 position)
    {
        Entity entity = EntityUtils.CreateEntityWithComponents(mScene, COMPONENTS_PER_ENTITY_TYPE[(int)entityDefinition.entityType]);

        if (!entity.IsValid())
        {
            return entity;
        }

        PositionComponent positionComponent = mScene.GetComponent<PositionComponent>();
        ComponentManager<PositionComponent>.Index positionIndex = positionComponent.GetComponentIndex(entity);

        GameObject gameObject = Instantiate(mPrefabs.Entities[(int)entityDefinition.entityType], mParentNode);

        positionComponent.mTransforms[positionIndex.Id] = gameObject.transform;
        positionComponent.mPositions[positionIndex.Id] = position;

        gameObject.transform.localScale = entityDefinition.scale;

        // Must follow the transform assignment above, because it reads the transform from
        // PositionComponent.
        InitCollisionComponents(entity);

        MovementComponent movementComponent = mScene.GetComponent<MovementComponent>();
        ComponentManager<MovementComponent>.Index movementIndex = movementComponent.GetComponentIndexOptional(entity);
        if (movementIndex.IsValid())
        {
            movementComponent.mPerimeterVelocities[movementIndex.Id] = entityDefinition.velocity;
        }

        PhysicsComponent physicsComponent = mScene.GetComponent<PhysicsComponent>();
        ComponentManager<PhysicsComponent>.Index physicsIndex = physicsComponent.GetComponentIndexOptional(entity);
        if (physicsIndex.IsValid())
        {
            physicsComponent.mRaiseGravities[physicsIndex.Id] = entityDefinition.raiseGravity;
        }

        JumpComponent jumpComponent = mScene.GetComponent<JumpComponent>();
        ComponentManager<JumpComponent>.Index jumpIndex = jumpComponent.GetComponentIndexOptional(entity);
        // Writes through physicsIndex from above; in COMPONENTS_PER_ENTITY_TYPE the only row with
        // JumpComponent also has PhysicsComponent.
        if (jumpIndex.IsValid())
        {
            physicsComponent.mRaiseGravities[physicsIndex.Id] = entityDefinition.raiseGravity;
            physicsComponent.mFallGravities[physicsIndex.Id] = entityDefinition.fallGravity;

            jumpComponent.mJumpVelocity[jumpIndex.Id] = entityDefinition.jumpVelocity;
            jumpComponent.mJumpTerminationVelocity[jumpIndex.Id] = entityDefinition.jumpTerminationVelocity;
            jumpComponent.mJumpSpeedIncreaseFactor[jumpIndex.Id] = entityDefinition.jumpSpeedIncreaseFactor;
        }

        NpcInputComponent npcInputComponent = mScene.GetComponent<NpcInputComponent>();
        ComponentManager<NpcInputComponent>.Index npcInputIndex = npcInputComponent.GetComponentIndexOptional(entity);
        if (npcInputIndex.IsValid())
        {
            npcInputComponent.mJumpDelayInterval[npcInputIndex.Id] = entityDefinition.jumpDelayInterval;
        }

        EntityLifetimeComponent entityLifetimeComponent = mScene.GetComponent<EntityLifetimeComponent>();
        ComponentManager<EntityLifetimeComponent>.Index entityLifetimeIndex = entityLifetimeComponent.GetComponentIndexOptional(entity);
        if (entityLifetimeIndex.IsValid())
        {
            entityLifetimeComponent.mLifetimeRemaining[entityLifetimeIndex.Id] = entityDefinition.entityLifetime;
        }

        ProjectileSpawnerComponent projectileSpawnerComponent = mScene.GetComponent<ProjectileSpawnerComponent>();
        ComponentManager<ProjectileSpawnerComponent>.Index projectileSpawnerIndex = projectileSpawnerComponent.GetComponentIndexOptional(entity);
        if (projectileSpawnerIndex.IsValid())
        {
            projectileSpawnerComponent.mSpawnInterval[projectileSpawnerIndex.Id] = entityDefinition.projectileSpawningInterval;
            projectileSpawnerComponent.mProjectileVelocity[projectileSpawnerIndex.Id] = entityDefinition.projectileVelocity;
            projectileSpawnerComponent.mProjectileScale[projectileSpawnerIndex.Id] = entityDefinition.projectileScale;
        }

        ProjectileComponent projectileComponent = mScene.GetComponent<ProjectileComponent>();
        ComponentManager<ProjectileComponent>.Index projectileIndex = projectileComponent.GetComponentIndexOptional(entity);
        if (projectileIndex.IsValid())
        {
            // Projectiles take their speed from the same velocity field that the movement block
            // uses.
            projectileComponent.mVelocities[projectileIndex.Id] = entityDefinition.velocity;
        }

        KillComponent killComponent = mScene.GetComponent<KillComponent>();
        ComponentManager<KillComponent>.Index killIndex = killComponent.GetComponentIndexOptional(entity);
        if (killIndex.IsValid())
        {
            killComponent.mEntityTypes[killIndex.Id] = entityDefinition.entityType;
        }

        IndexComponent indexComponent = mScene.GetComponent<IndexComponent>();
        ComponentManager<IndexComponent>.Index indexIndex = indexComponent.GetComponentIndexOptional(entity);
        if (indexIndex.IsValid())
        {
            // Copies obstacleIndex; LevelBuilder numbers scripted elements from 1.
            indexComponent.mIndices[indexIndex.Id] = entityDefinition.obstacleIndex;
        }

        return entity;
    }

    /// <summary>
    /// Returns a polar position on the level's ground: x is the angle and y the LevelShape radius,
    /// so angle 1.2 with radius 5 gives (1.2, 5).
    /// </summary>
    Vector2 CalculateGroundPosition(float angle)
    {
        LevelShape levelShape = mScene.GetObject<LevelShape>();
        return new Vector2(angle, levelShape.Radius);
    }

    /// <summary>
    /// Builds a player-shaped tutorial figure with the default skin and no collider, input,
    /// animation, dirt trail or sound components. It moves at a fixed perimeter velocity of 1.0 on
    /// the TutorialElements layer, with its Trail and ParticleSystem removed, and its revolution
    /// data starts with both the last and ending positions at angle.
    /// </summary>
    public Entity CreateTutorialPlayer(float angle, Vector2 scale)
    {
        Entity tutorialPlayerEntity = EntityUtils.CreateEntityWithComponents(mScene, new Type[]
            {
                typeof(PositionComponent), typeof(MovementComponent),
                typeof(PhysicsComponent), typeof(FacingComponent),
                typeof(JumpComponent), typeof(LineFillerComponent),
                typeof(TutorialRevolutionComponent)
            });

        if (!tutorialPlayerEntity.IsValid())
        {
            return tutorialPlayerEntity;
        }

        PositionComponent positionComponent = mScene.GetComponent<PositionComponent>();
        ComponentManager<PositionComponent>.Index tutorialPlayerPositionIndex =
            positionComponent.GetComponentIndex(tutorialPlayerEntity);

        GameObject playerGameObject = CreatePlayerGameObject(Vector3.zero, mParentNode, Skin.Default);
        // A Vector2 assigned to a Vector3 gets z = 0 here, while CreatePlayer sets z to 1 through
        // Scale2ToScale3.
        playerGameObject.transform.localScale = scale;

        positionComponent.mTransforms[tutorialPlayerPositionIndex.Id] = playerGameObject.transform;
        positionComponent.mPositions[tutorialPlayerPositionIndex.Id] = CalculateGroundPosition(angle);

        // Unity's Destroy takes effect at the end of the frame, so these components still exist
        // for the rest of this call.
        Destroy(playerGameObject.GetComponentInChildren<Trail>());
        Destroy(playerGameObject.GetComponentInChildren<ParticleSystem>());

        TutorialUtils.MoveGameObjectsToLayer(playerGameObject.transform, LayerMask.NameToLayer("TutorialElements"));

        MovementComponent movementComponent = mScene.GetComponent<MovementComponent>();
        ComponentManager<MovementComponent>.Index tutorialPlayerMovementIndex =
            movementComponent.GetComponentIndex(tutorialPlayerEntity);
        movementComponent.mPerimeterVelocities[tutorialPlayerMovementIndex.Id] = 1.0f;

        TutorialRevolutionComponent revolutionComponent = mScene.GetComponent<TutorialRevolutionComponent>();
        ComponentManager<TutorialRevolutionComponent>.Index tutorialPlayerRevolutionIndex =
            revolutionComponent.GetComponentIndex(tutorialPlayerEntity);
        revolutionComponent.mLastPositions[tutorialPlayerRevolutionIndex.Id] = angle;
        revolutionComponent.mEndingPositions[tutorialPlayerRevolutionIndex.Id] = angle;

        // Snaps only after position and velocity are set, as CreatePlayer does.
        mScene.GetSystem<LineFillerSystem>().Snap(tutorialPlayerEntity);

        return tutorialPlayerEntity;
    }

    /// <summary>
    /// Places a Triangle prefab at angle on the ground radius with the given scale and moves its
    /// hierarchy to the TutorialElements layer.
    /// </summary>
    public Entity CreateTutorialObstacle(float angle, Vector2 scale)
    {
        Entity entity = EntityUtils.CreateEntityWithComponents(mScene, new Type[]
            {
                typeof(PositionComponent), typeof(FacingComponent)
            });

        if (!entity.IsValid())
        {
            return entity;
        }

        PositionComponent positionComponent = mScene.GetComponent<PositionComponent>();
        ComponentManager<PositionComponent>.Index positionIndex =
            positionComponent.GetComponentIndex(entity);

        // A triangle's prefab. Only position and facing are added, so the obstacle is visual only.
        GameObject gameObject = Instantiate(mPrefabs.Entities[(int)EntityType.Triangle], mParentNode, false);
        gameObject.transform.localScale = scale;

        positionComponent.mTransforms[positionIndex.Id] = gameObject.transform;
        positionComponent.mPositions[positionIndex.Id] = CalculateGroundPosition(angle);

        TutorialUtils.MoveGameObjectsToLayer(gameObject.transform, LayerMask.NameToLayer("TutorialElements"));

        return entity;
    }


    /// <summary>
    /// Turns a 2D scale into a transform scale with z fixed at 1.
    /// </summary>
    static Vector3 Scale2ToScale3(Vector2 scale)
    {
        return new Vector3(scale.x, scale.y, 1.0f);
    }

    /// <summary>
    /// Passes the entity and scene to each Collision component under the entity's transform, the
    /// root included. The transform is read from PositionComponent, so callers must store it first;
    /// a hierarchy with no Collision is left as it is.
    /// </summary>
    private void InitCollisionComponents(Entity entity)
    {
        var positionComponent = mScene.GetComponent<PositionComponent>();
        ComponentManager<PositionComponent>.Index positionIndex = positionComponent.GetComponentIndex(entity);

        var collisions = positionComponent.mTransforms[positionIndex.Id].GetComponentsInChildren<Collision>();
        foreach (var collision in collisions)
        {
            collision.Init(entity, mScene);
        }
    }

    /// <summary>
    /// Hides every SpriteRenderer under the object, root included; renderers on inactive children
    /// are not returned by GetComponentsInChildren and keep their state.
    /// </summary>
    void DisableSprites(GameObject gameObject)
    {
        foreach (var sprite in gameObject.GetComponentsInChildren<SpriteRenderer>())
        {
            sprite.enabled = false;
        }
    }

    /// <summary>
    /// Recursively merges the skin hierarchy into target by child name. A skin child whose name
    /// matches a direct child of target is descended into, and one without a match is cloned under
    /// target with its subtree. For example, skin Head/Hat against a target with Head but no Hat
    /// recurses into Head and clones Hat there. Matched nodes are never replaced, and target
    /// children absent from the skin are kept.
    /// </summary>
    void ApplySkin(Transform target, Transform skin)
    {
        for (int i = 0; i < skin.childCount; i++)
        {
            Transform skinNode = skin.GetChild(i);
            // Find with a name that has no slash searches only direct children, so matching
            // proceeds one level at a time.
            Transform targetChild = target.Find(skinNode.name);

            if (targetChild != null)
            {
                ApplySkin(targetChild, skinNode);
            }
            else
            {
                Instantiate(skinNode, target);
            }
        }
    }
}
