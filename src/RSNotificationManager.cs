/*
 * Scene singleton, registered in Awake, that reports whether notifications count as accepted:
 * never inside the editor, and on a device only once the "device_token_hex" key exists in
 * PlayerPrefs.
 */
using UnityEngine;
using DigIt;

public class RSNotificationManager : MonoBehaviour
{
    public static RSNotificationManager instance;

    private void Awake()
    {
        instance = this;
    }

    public void RegisterForNotifications()
    {
    }

    public void ScheduleLocalNotifications()
    {
    }

    public bool NotificationsAccepted()
    {
        if (Application.isEditor)
        {
            return false;
        }
        else
        {
            return PlayerPrefs.HasKey("device_token_hex");
        }
    }

}
