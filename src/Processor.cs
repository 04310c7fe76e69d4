/// <summary>
/// A system: runs its part of the game once per frame over the components it reads.
/// </summary>
public abstract class Processor {
    public abstract void RunFrame();
}
