/// <summary>
/// An icon and its pay per line for two to five of it; Amount is the count on the line being worked out.
/// </summary>
[System.Serializable]
public class IconInfo {
  public string Name;
  public int Amount;
  public float xTwo;
  public float xThree;
  public float xFour;
  public float xFive;
}
