/// <summary>
/// What a bug event carries: which planting of which tree, and whether a bug lands on it.
/// </summary>
public class TreeBug
{
    public string key;
    public int seed;
    public bool bug;
}
