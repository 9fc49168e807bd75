// Stands in for the Upsight SDK's Upsight class: managed variables from the shipped schema's defaults, events logged, ad content and billboards answered on later frames.
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;
using UnityEngine;

public static class Upsight
{
    public const string SchemaResource = "UpsightVariables";

    private static Dictionary<string, string> managedDefaults;

    public static void init()
    {
    }

    public static void registerForPushNotifications()
    {
    }

    public static void setLoggerLevel(UpsightLoggerLevel loggerLevel)
    {
    }

    public static void setShouldSynchronizeManagedVariables(bool shouldSynchronize)
    {
    }

    // Managed variables

    public static int getManagedInt(string name)
    {
        string value = GetManagedDefault(name);
        int i;
        if (int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out i))
        {
            return i;
        }
        float f;
        return float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out f) ? (int)f : 0;
    }

    public static float getManagedFloat(string name)
    {
        float f;
        return float.TryParse(GetManagedDefault(name), NumberStyles.Float, CultureInfo.InvariantCulture, out f) ? f : 0f;
    }

    public static bool getManagedBool(string name)
    {
        bool b;
        return bool.TryParse(GetManagedDefault(name), out b) && b;
    }

    public static string getManagedString(string name)
    {
        return GetManagedDefault(name);
    }

    // Events

    public static void recordCustomEvent(string eventName, Dictionary<string, object> properties)
    {
        Debug.Log("Upsight custom event " + eventName + PropsToString(properties));
    }

    public static void recordSessionlessCustomEvent(string eventName, Dictionary<string, object> properties)
    {
        Debug.Log("Upsight sessionless event " + eventName + PropsToString(properties));
    }

    public static void recordMonetizationEvent(double totalPrice, string currency, UpsightPurchaseResolution resolution,
        string product, double price, int quantity, Dictionary<string, object> properties)
    {
        Debug.Log(string.Format(CultureInfo.InvariantCulture, "Upsight monetization event {0} x{1} at {2} {3} (total {4}, {5}){6}",
            product, quantity, price, currency, totalPrice, resolution, PropsToString(properties)));
    }

    public static void recordGooglePlayPurchase(int quantity, string currency, double price, double totalPrice, string product,
        int responseCode, string inAppPurchaseData, string inAppDataSignature, Dictionary<string, object> properties)
    {
        Debug.Log(string.Format(CultureInfo.InvariantCulture, "Upsight Google Play purchase {0} x{1} at {2} {3} (total {4}, response {5}){6}",
            product, quantity, price, currency, totalPrice, responseCode, PropsToString(properties)));
    }

    public static void recordAppleStorePurchase(int quantity, string currency, double price, string transactionIdentifier,
        string product, UpsightPurchaseResolution resolution, Dictionary<string, object> properties)
    {
        Debug.Log(string.Format(CultureInfo.InvariantCulture, "Upsight App Store purchase {0} x{1} at {2} {3} (transaction {4}, {5}){6}",
            product, quantity, price, currency, transactionIdentifier, resolution, PropsToString(properties)));
    }

    // Content: every scope has an ad available; a billboard appears and is dismissed on later frames.

    public static void recordMilestoneEvent(string scope, Dictionary<string, object> properties)
    {
        Debug.Log("Upsight milestone " + scope + PropsToString(properties));
        UpsightPump.Later(null, () => RaiseContentAvailable(scope));
    }

    public static void prepareBillboard(string scope)
    {
        Debug.Log("Upsight prepare billboard " + scope);
        UpsightPump.Later(BillboardKey(scope), () =>
        {
            RaiseContentAvailable(scope);
            UpsightPump.Later(BillboardKey(scope), () =>
            {
                Debug.Log("Upsight billboard " + scope + " appears");
                if (UpsightManager.onBillboardAppearEvent != null)
                {
                    UpsightManager.onBillboardAppearEvent(scope, new UpsightContentAttributes());
                }
                UpsightPump.Later(null, () =>
                {
                    Debug.Log("Upsight billboard " + scope + " dismissed");
                    if (UpsightManager.onBillboardDismissEvent != null)
                    {
                        UpsightManager.onBillboardDismissEvent(scope);
                    }
                });
            });
        });
    }

    public static void destroyBillboard(string scope)
    {
        Debug.Log("Upsight destroy billboard " + scope);
        UpsightPump.Cancel(BillboardKey(scope));
    }

    // User attributes

    public static void setUserAttributeString(string key, string value)
    {
        Debug.Log("Upsight user attribute " + key + " = " + value);
    }

    public static void setUserAttributeInt(string key, int value)
    {
        Debug.Log("Upsight user attribute " + key + " = " + value.ToString(CultureInfo.InvariantCulture));
    }

    public static void setUserAttributeBool(string key, bool value)
    {
        Debug.Log("Upsight user attribute " + key + " = " + value);
    }

    public static void setUserAttributeFloat(string key, float value)
    {
        Debug.Log("Upsight user attribute " + key + " = " + value.ToString(CultureInfo.InvariantCulture));
    }

    // Internal

    private static void RaiseContentAvailable(string scope)
    {
        if (UpsightManager.onContentAvailableEvent != null)
        {
            UpsightManager.onContentAvailableEvent(scope, new Dictionary<string, string> { { "scope", scope } });
        }
    }

    private static string BillboardKey(string scope)
    {
        return "billboard:" + scope;
    }

    // Default of a managed variable in the schema {"variables":[{"tag":..,"type":..,"default":..},...]}; null if absent.
    private static string GetManagedDefault(string name)
    {
        if (managedDefaults == null)
        {
            managedDefaults = new Dictionary<string, string>();
            TextAsset schema = Resources.Load<TextAsset>(SchemaResource);
            if (schema == null)
            {
                Debug.LogError("Upsight: managed variables schema Resources/" + SchemaResource + " not found");
            }
            else
            {
                using (JsonDocument doc = JsonDocument.Parse(schema.text))
                {
                    foreach (JsonElement variable in doc.RootElement.GetProperty("variables").EnumerateArray())
                    {
                        JsonElement value = variable.GetProperty("default");
                        managedDefaults[variable.GetProperty("tag").GetString()] =
                            value.ValueKind == JsonValueKind.String ? value.GetString() : value.GetRawText();
                    }
                }
            }
        }

        string result;
        if (!managedDefaults.TryGetValue(name, out result))
        {
            Debug.LogWarning("Upsight: no managed variable " + name);
        }
        return result;
    }

    private static string PropsToString(Dictionary<string, object> properties)
    {
        if (properties == null || properties.Count == 0)
        {
            return string.Empty;
        }
        List<string> parts = new List<string>();
        foreach (KeyValuePair<string, object> kv in properties)
        {
            parts.Add(kv.Key + ": " + System.Convert.ToString(kv.Value, CultureInfo.InvariantCulture));
        }
        return " {" + string.Join(", ", parts) + "}";
    }
}
