/// <summary>
/// One slot of a reel: ID indexes SlotMachine.icons, offsetID the reel offset that brings this slot
/// to the middle row.
/// </summary>
[System.Serializable]
public class SlotInfo {
  public int ID;
  public int offsetID;
}
