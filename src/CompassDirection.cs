/// <summary>
/// The side of a block that a door or switch stands on.
/// </summary>
public enum CompassDirection {
    North,
    East,
    South,
    West
}
