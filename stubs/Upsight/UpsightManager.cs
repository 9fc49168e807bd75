// Stands in for the Upsight SDK's UpsightManager: the callbacks the SDK raises (here raised by Upsight's stand-in on later frames).
using System;
using System.Collections.Generic;

public static class UpsightManager
{
    public static Action<List<string>> managedVariablesDidSynchronizeEvent;
    public static Action<string, Dictionary<string, string>> onContentAvailableEvent;
    public static Action<string, Dictionary<string, string>> onContentNotAvailableEvent;
    public static Action<string, UpsightContentAttributes> onBillboardAppearEvent;
    public static Action<string> onBillboardDismissEvent;
    public static Action<UpsightReward> billboardDidReceiveRewardEvent;

    public static void init()
    {
    }
}
