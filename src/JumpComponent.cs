/// <summary>
/// Jump settings and the jump request of each entity (see JumpInfo).
/// </summary>
public class JumpComponent : ComponentManager<JumpComponent> {
    public float[] mJumpVelocity;
    public float[] mJumpTerminationVelocity;
    public float[] mJumpSpeedIncreaseFactor;
    public JumpInfo[] mJumpInfos;
    /// <summary>
    /// True while the rise comes from a press, so a release may cut it; a rebound's rise is never cut.
    /// </summary>
    public bool[] mIsTerminable;

    public JumpComponent(Scene scene, int capacity) : base(scene, capacity) {
        mJumpVelocity = new float[capacity];
        mJumpTerminationVelocity = new float[capacity];
        mJumpSpeedIncreaseFactor = new float[capacity];
        mJumpInfos = new JumpInfo[capacity];
        mIsTerminable = new bool[capacity];
    }

    protected override void OnComponentCreated(Index index) {
        mJumpVelocity[index.Id] = 0.0f;
        mJumpTerminationVelocity[index.Id] = 0.0f;
        mJumpSpeedIncreaseFactor[index.Id] = 1.0f;
        mJumpInfos[index.Id] = JumpInfo.IsAllowed;
        mIsTerminable[index.Id] = false;
    }

    protected override void MoveComponent(Index source, Index target) {
        mJumpVelocity[target.Id] = mJumpVelocity[source.Id];
        mJumpTerminationVelocity[target.Id] = mJumpTerminationVelocity[source.Id];
        mJumpSpeedIncreaseFactor[target.Id] = mJumpSpeedIncreaseFactor[source.Id];
        mJumpInfos[target.Id] = mJumpInfos[source.Id];
        mIsTerminable[target.Id] = mIsTerminable[source.Id];
    }
}
