using UnityEngine;

/// <summary>
/// Dust particles that play while the entity runs on the ground.
/// </summary>
public class DirtTrailComponent : ComponentManager<DirtTrailComponent> {
    public ParticleSystem[] mParticleSystems;

    public DirtTrailComponent(Scene scene, int capacity) : base(scene, capacity) {
        mParticleSystems = new ParticleSystem[capacity];
    }

    protected override void OnComponentCreated(Index index) {
        mParticleSystems[index.Id] = null;
    }

    protected override void MoveComponent(Index source, Index target) {
        mParticleSystems[target.Id] = mParticleSystems[source.Id];
    }
}
