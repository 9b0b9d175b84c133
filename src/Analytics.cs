/*
 * Writes each event to the log as its name plus key=value pairs, then sends it to Amplitude with
 * or without the parameters.
 */
using System.Collections.Generic;
using UnityEngine;

// Game events, logged and sent to Amplitude.
public static class Analytics
{
    public static void LogEvent(string name, Dictionary<string, object> param = null)
    {
        if (param == null)
        {
            Debug.Log("Analytics: " + name);
            Amplitude.Instance.logEvent(name);
        }
        else
        {
            var values = new List<string>();
            // Each pair is built by string concatenation, so a null value prints as "key=".
            foreach (var pair in param)
                values.Add(pair.Key + "=" + pair.Value);
            Debug.Log("Analytics: " + name + " " + string.Join(", ", values));
            Amplitude.Instance.logEvent(name, param);
        }
    }
}
