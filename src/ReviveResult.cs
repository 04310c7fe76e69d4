/// <summary>
/// Outcome of a revive decision, Stop or Revive, as an enum.
/// </summary>
public enum ReviveResult
{
    Stop,
    Revive
}
