/// <summary>
/// Three music choices, Slow, Standard and Fast, as an enum.
/// </summary>
public enum Music
{
    Slow,
    Standard,
    Fast
}
