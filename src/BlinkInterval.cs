/// <summary>
/// Two float values, on and off, grouped as one blink setting.
/// </summary>
public struct BlinkInterval
{
    public float on;
    public float off;
}
