/*
 * Forwards named analytics events without any parameters.
 */
using UnityEngine;
using PlayBento;

public class StatManager : MonoBehaviour
{
    public static void LogEvent(string eventName)
    {
        PlayBento.Analytic.LogEvent(eventName,null);
    }
}
