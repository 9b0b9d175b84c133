// Stand-in for the Amplitude analytics Unity SDK (global class Amplitude): init keeps the API key; logEvent records
// each event sent after init in Sent (name and properties), as the service would receive it; before init an event
// is dropped, as the SDK does. Sent is for the host and tests.
using System.Collections.Generic;
using UnityEngine;

public class Amplitude
{
    public static Amplitude Instance { get; } = new Amplitude();
    public bool logging;
    public string ApiKey { get; private set; }
    public readonly List<KeyValuePair<string, IDictionary<string, object>>> Sent = new List<KeyValuePair<string, IDictionary<string, object>>>();

    public void init(string apiKey)
    {
        ApiKey = apiKey;
    }

    public void logEvent(string evt)
    {
        logEvent(evt, null);
    }

    public void logEvent(string evt, IDictionary<string, object> properties)
    {
        if (ApiKey == null)
            return;
        Sent.Add(new KeyValuePair<string, IDictionary<string, object>>(evt, properties));
        if (logging)
            Debug.Log("Amplitude event: " + evt);
    }
}
