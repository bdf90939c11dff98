// Stand-in for the Android runtime-permissions plugin (AndroidPermissionsManager and
// AndroidPermissionCallback): every permission is granted; a toast is printed.
using System;
using UnityEngine;

public class AndroidPermissionCallback
{
    internal readonly Action<string> granted;
    internal readonly Action<string> denied;

    public AndroidPermissionCallback(Action<string> onGranted, Action<string> onDenied)
    {
        granted = onGranted;
        denied = onDenied;
    }
}

public static class AndroidPermissionsManager
{
    /// <summary>
    /// Always true in this stub, unlike the real plugin, which reports the device's actual
    /// permission state.
    /// </summary>
    public static bool IsPermissionGranted(string permissionName) { return true; }

    public static void RequestPermission(string[] permissionNames, AndroidPermissionCallback callback)
    {
        foreach (string p in permissionNames)
        {
            Debug.Log("Android permission granted: " + p);
            callback.granted?.Invoke(p);
        }
    }

    public static void ShowAndroidToastMessage(string message) { Debug.Log("Android toast: " + message); }
}
