using System;

public static class EntityUtils {
    /// <summary>
    /// Creates an entity holding one component of each given type. If any cannot be created, the
    /// entity is destroyed with what it got so far and the invalid entity is returned.
    /// </summary>
    public static Entity CreateEntityWithComponents(Scene scene, Type[] componentTypes) {
        var entityManager = scene.GetEntityManager();
        var entity = entityManager.CreateEntity();
        if (!entity.IsValid()) {
            return entity;
        }

        foreach (var componentType in componentTypes) {
            if (!scene.GetComponent(componentType).TryCreateComponent(entity)) {
                entityManager.DestroyEntity(entity);
                return Entity.Invalid();
            }
        }

        return entity;
    }

    /// <summary>
    /// The level files name items by the EntityType names, in any case, e.g. "perimeterCannon".
    /// </summary>
    public static EntityType GetEntityTypeFromString(string entityType) {
        return (EntityType)Enum.Parse(typeof(EntityType), entityType, true);
    }
}
