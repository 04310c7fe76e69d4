/// <summary>
/// Parameterless delegate type with no return value, for interstitial callbacks.
/// </summary>
public delegate void InterstitialCallback();
