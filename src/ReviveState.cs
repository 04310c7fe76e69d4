/// <summary>
/// Four states a revive offer can be in, from NotOffered to Offered.
/// </summary>
public enum ReviveState
{
    NotOffered,
    AlreadyUsed,
    RvNotAvailable,
    Offered
}
