/// <summary>
/// The colour of a corridor, and of the switch that toggles the doors leading into it.
/// </summary>
public enum GameColour {
    Red,
    Green,
    Blue
}
