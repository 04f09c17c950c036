using UnityEngine;

public static class Helpers {

    public static Color GetColorObject(GameColour colour) {
        switch (colour) {
            case GameColour.Red:
                return Color.red;
            case GameColour.Green:
                return Color.green;
            default:
                return Color.blue;
        }
    }

    /// <summary>
    /// Maps value linearly from one range to another, without clamping: Map(0, 0, 2, 1, 0) gives 1
    /// and Map(2, 0, 2, 1, 0) gives 0.
    /// </summary>
    public static float Map(float value, float fromLow, float fromHigh, float toLow, float toHigh) {
        return toLow + (value - fromLow) * (toHigh - toLow) / (fromHigh - fromLow);
    }
}
