using UnityEngine;

/// <summary>
/// A position and rotation held by value, such as one point of the player's recorded path.
/// </summary>
public struct TransformStorage {
    public Vector3 position;
    public Quaternion rotation;
}
