using System;
using System.Collections.Generic;

/// <summary>
/// Holds the entity data of one game: the entity manager, the component managers, the systems that
/// RunFrame runs in the order they were added, and the shared objects, each found by its type.
/// </summary>
public class Scene {
    private readonly EntityManager mEntityManager;
    private readonly Dictionary<Type, IComponentManager> mComponents = new Dictionary<Type, IComponentManager>();
    private readonly List<Processor> mSystems = new List<Processor>();
    private readonly Dictionary<Type, object> mObjects = new Dictionary<Type, object>();

    public Scene(int maxEntities) {
        mEntityManager = new EntityManager(this, maxEntities);
    }

    public void AddComponent<T>(T component) where T : ComponentManager<T> {
        mComponents[typeof(T)] = component;
    }

    public void AddSystem(Processor system) {
        mSystems.Add(system);
    }

    public void AddObject(object sceneObject) {
        mObjects[sceneObject.GetType()] = sceneObject;
    }

    public T GetComponent<T>() where T : ComponentManager<T> {
        return (T)mComponents[typeof(T)];
    }

    public IComponentManager GetComponent(Type componentType) {
        return mComponents[componentType];
    }

    public IEnumerable<IComponentManager> GetComponents() {
        return mComponents.Values;
    }

    public T GetSystem<T>() where T : Processor {
        return (T)mSystems.Find(system => system is T);
    }

    public T GetObject<T>() {
        return (T)mObjects[typeof(T)];
    }

    public EntityManager GetEntityManager() {
        return mEntityManager;
    }

    public void RunFrame() {
        foreach (var system in mSystems) {
            system.RunFrame();
        }
    }
}
