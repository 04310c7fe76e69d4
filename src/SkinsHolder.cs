using UnityEngine;

/// <summary>
/// One node tree per skin, indexed by (int)Skin, merged into the player prefab by child name.
/// </summary>
[CreateAssetMenu]
public class SkinsHolder : ScriptableObject {
    public GameObject[] Skins;
}
