/// <summary>
/// The type of DoorController.connectedToInfo, which nothing reads.
/// </summary>
[System.Serializable]
public class DoorConnectTo {
}
