/// <summary>
/// One booster the x2 badge may double; weight is its relative chance.
/// </summary>
[System.Serializable]
public class X2BoosterItem
{
    public PowerUpType type;
    public int weight;
}
