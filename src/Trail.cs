using UnityEngine;

/// <summary>
/// The running player's trail behind it. Factory removes it from the tutorial's copy of the player.
/// </summary>
public class Trail : MonoBehaviour {
}
