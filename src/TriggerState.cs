/// <summary>
/// Pairs a level id with how many of its triggers have already fired.
/// </summary>
public class TriggerState
{
    public string id;
    public int used;
}
