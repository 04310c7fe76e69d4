/// <summary>
/// Marks an entity that launches the player upward when touched.
/// </summary>
public class ReboundComponent : ComponentManager<ReboundComponent> {
    public ReboundComponent(Scene scene, int capacity) : base(scene, capacity) {
    }

    protected override void MoveComponent(Index source, Index target) {
    }
}
