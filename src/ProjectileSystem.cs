using UnityEngine;

/// <summary>
/// Moves projectiles along the radius towards their facing's up: outwards from a centre cannon,
/// towards the centre from a perimeter cannon.
/// </summary>
public class ProjectileSystem : Processor {
    private ProjectileComponent mProjectileComponent;
    private PositionComponent mPositionComponent;
    private FacingComponent mFacingComponent;

    public ProjectileSystem(Scene scene) {
        mProjectileComponent = scene.GetComponent<ProjectileComponent>();
        mPositionComponent = scene.GetComponent<PositionComponent>();
        mFacingComponent = scene.GetComponent<FacingComponent>();
    }

    public override void RunFrame() {
        for (var i = new ComponentManager<ProjectileComponent>.Index(0); i < mProjectileComponent.GetComponentCount(); ++i) {
            var entity = mProjectileComponent.GetOwner(i);
            var up = mFacingComponent.mFacings[mFacingComponent.GetComponentIndex(entity).Id] == Facing.INWARDS ? -1.0f : 1.0f;
            mPositionComponent.mPositions[mPositionComponent.GetComponentIndex(entity).Id].y +=
                up * mProjectileComponent.mVelocities[i.Id] * Time.deltaTime;
        }
    }
}
