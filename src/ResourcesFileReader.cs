using UnityEngine;

/// <summary>
/// Reads a text asset of the Resources folder, e.g. "level_1".
/// </summary>
public class ResourcesFileReader : FileReader {
    public string ReadFile(string filename) {
        return Resources.Load<TextAsset>(filename).text;
    }
}
