/// <summary>
/// Icon choice of Next, Retry or None, as an enum.
/// </summary>
public enum NarrativeIcon
{
    Next,
    Retry,
    None
}
