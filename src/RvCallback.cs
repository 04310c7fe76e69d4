/// <summary>
/// Delegate type that receives a single success flag and returns nothing.
/// </summary>
public delegate void RvCallback(bool isSuccess);
