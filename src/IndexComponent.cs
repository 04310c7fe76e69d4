/// <summary>
/// The obstacle's place in its level file, counted from 1.
/// </summary>
public class IndexComponent : ComponentManager<IndexComponent> {
    public int[] mIndices;

    public IndexComponent(Scene scene, int capacity) : base(scene, capacity) {
        mIndices = new int[capacity];
    }

    protected override void OnComponentCreated(Index index) {
        mIndices[index.Id] = 0;
    }

    protected override void MoveComponent(Index source, Index target) {
        mIndices[target.Id] = mIndices[source.Id];
    }
}
