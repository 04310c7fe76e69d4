/// <summary>
/// Marks the entity that the player's touches control.
/// </summary>
public class InputComponent : ComponentManager<InputComponent> {
    public InputComponent(Scene scene, int capacity) : base(scene, capacity) {
    }

    protected override void MoveComponent(Index source, Index target) {
    }
}
