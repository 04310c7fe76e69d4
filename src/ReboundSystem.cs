/// <summary>
/// Launches a player that touches a rebound upward with its own jump velocity, as a full jump
/// that a release does not cut.
/// </summary>
public class ReboundSystem : Processor {
    private PlayerComponent mPlayerComponent;
    private ColliderComponent mColliderComponent;
    private ReboundComponent mReboundComponent;
    private PhysicsComponent mPhysicsComponent;
    private JumpComponent mJumpComponent;

    public ReboundSystem(Scene scene) {
        mPlayerComponent = scene.GetComponent<PlayerComponent>();
        mColliderComponent = scene.GetComponent<ColliderComponent>();
        mReboundComponent = scene.GetComponent<ReboundComponent>();
        mPhysicsComponent = scene.GetComponent<PhysicsComponent>();
        mJumpComponent = scene.GetComponent<JumpComponent>();
    }

    public override void RunFrame() {
        // Each player is handled on its own; one player's launch does not stop the loop for the
        // others.
        for (var i = new ComponentManager<PlayerComponent>.Index(0); i < mPlayerComponent.GetComponentCount(); ++i) {
            var playerEntity = mPlayerComponent.GetOwner(i);
            var colliderIndex = mColliderComponent.GetComponentIndex(playerEntity);
            foreach (var otherEntity in mColliderComponent.mCollisions[colliderIndex.Id]) {
                // The optional lookup skips overlaps that are not rebounds, such as deadly
                // obstacles.
                if (!mReboundComponent.GetComponentIndexOptional(otherEntity).IsValid()) {
                    continue;
                }

                var physicsIndex = mPhysicsComponent.GetComponentIndex(playerEntity);
                var jumpIndex = mJumpComponent.GetComponentIndex(playerEntity);
                // Overwrites the current vertical velocity, so even a falling player is sent
                // straight up at its own jump velocity.
                mPhysicsComponent.mVerticalVelocities[physicsIndex.Id] = mJumpComponent.mJumpVelocity[jumpIndex.Id];
                // Leaving the ground turns on MovementSystem's jump speed factor and stops
                // LineFillerSystem filling until the player lands.
                mPhysicsComponent.mIsGrounded[physicsIndex.Id] = false;
                mJumpComponent.mIsTerminable[jumpIndex.Id] = false;
                // Touching several rebounds in one frame launches the player only once.
                break;
            }
        }
    }
}
