using UnityEngine;

public static class TutorialUtils {
    /// <summary>
    /// Puts the object and everything under it on the given layer.
    /// </summary>
    public static void MoveGameObjectsToLayer(Transform root, int layer) {
        root.gameObject.layer = layer;
        for (int i = 0; i < root.childCount; ++i) {
            MoveGameObjectsToLayer(root.GetChild(i), layer);
        }
    }
}
