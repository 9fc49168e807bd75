// Stands in for the Upsight SDK's enums, UpsightReward and UpsightContentAttributes (plain data the game sets and passes through).
public enum UpsightPurchaseResolution
{
    Buy
}

public enum UpsightLoggerLevel
{
    Debug
}

public class UpsightReward
{
    public string productIdentifier { get; set; }
    public int quantity { get; set; }
    public string billboardScope { get; set; }
    public string signatureData { get; set; }
}

public class UpsightContentAttributes
{
}
