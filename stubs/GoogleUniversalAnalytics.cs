// Stand-in for the Google Universal Analytics plug-in (analytics service): logs each hit and sends nothing.
using UnityEngine;

public class GoogleUniversalAnalytics
{
    public static readonly GoogleUniversalAnalytics Instance = new GoogleUniversalAnalytics();

    public void sendEventHit(string category, string action, string label, int value) =>
        Debug.Log($"Analytics: {category} / {action} / {label} / {value}");
}
