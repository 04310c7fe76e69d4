/// <summary>
/// Marks the player's entity.
/// </summary>
public class PlayerComponent : ComponentManager<PlayerComponent> {
    public PlayerComponent(Scene scene, int capacity) : base(scene, capacity) {
    }

    protected override void MoveComponent(Index source, Index target) {
    }
}
