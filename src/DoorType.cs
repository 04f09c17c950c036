/// <summary>
/// Locked and Unlocked doors start in that state; a NoDoor doorway has its door hidden at Start.
/// </summary>
public enum DoorType {
    Locked,
    Unlocked,
    NoDoor
}
