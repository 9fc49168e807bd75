/*
 * Starts the Upsight push SDK and registers the device for push notifications when Init is called.
 */
using UnityEngine;

public static class PushNotifs
{    
    public static event System.Action<bool> onNotificationsEnabledSet;

    public static bool notificationsEnabled = false;

    public static void Init()
    {
        Debug.Log("Initialising Push Notifications...");
        Upsight.init();
        Upsight.registerForPushNotifications();
    }      

    public static void Update()
    {

    }
}
