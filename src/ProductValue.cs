/// <summary>
/// Serializable entry pairing a product name and key with an integer value.
/// </summary>
[System.Serializable]
public class ProductValue
{
    public string productName;
    public string productKey;
    public int value;
}
