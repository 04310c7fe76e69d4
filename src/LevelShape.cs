using UnityEngine;

/// <summary>
/// The ring the player runs inside. Its radius is where the ground is; the object is scaled to it.
/// </summary>
public class LevelShape : MonoBehaviour {
    private float mRadius = 1.0f;

    public float Radius {
        get { return mRadius; }
    }

    public void SetRadius(float radius) {
        mRadius = radius;
        transform.localScale = new Vector3(radius, radius, 1.0f);
    }
}
