using UnityEngine;

//Logs the game's analytics events; no analytics service is attached
public class AnalyticsManager : MonoBehaviour
{
    public void LogEvent(string eventName)
    {
        GameLogs.Log("Analytics event: " + eventName, LogType.Normal);
    }
}
