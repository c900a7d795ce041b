/// <summary>
/// Holds six slots, each pairing an int value with a start flag.
/// </summary>
public class PossessRecord {
  public int[] list = new int[6];
  public bool[] isStart = new bool[6];
}
