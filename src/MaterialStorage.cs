using UnityEngine;

/// <summary>
/// Holds the scene's materials so scripts can fetch them by name.
/// </summary>
public class MaterialStorage : MonoBehaviour {

    public Material[] materials;

    public Material getByName(string name) {
        foreach (var material in materials) {
            if (material.name == name) {
                return material;
            }
        }
        return null;
    }
}
