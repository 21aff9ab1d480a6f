/// <summary>
/// One reel as the Inspector sets it, and the state of its current spin.
/// </summary>
[System.Serializable]
public class ReelInfo {
  public Spinner reel;
  public int number;
  public bool spinning;
  public float targetPosition;
  public int selectedSlot;
  public SlotInfo[] slotOrder;
}
