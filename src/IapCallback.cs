/// <summary>
/// Delegate type that takes an item string and returns nothing.
/// </summary>
public delegate void IapCallback(string item);
