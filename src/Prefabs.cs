using UnityEngine;

/// <summary>
/// The prefabs Factory instantiates. Entities and WarningSigns are indexed by (int)EntityType.
/// </summary>
[CreateAssetMenu]
public class Prefabs : ScriptableObject {
    public GameObject Player;
    public GameObject[] Entities;
    public GameObject[] WarningSigns;
}
