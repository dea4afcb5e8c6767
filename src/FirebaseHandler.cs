using UnityEngine;
using System.Collections.Generic;
using Firebase.RemoteConfig;
using Firebase.Analytics;
using Firebase.Messaging;
using System.Threading.Tasks;

public class FirebaseHandler : MonoBehaviour
{
    public static FirebaseHandler Instance;

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        Instance = this;
    }

    public void Start()
    {
        FirebaseMessaging.TokenReceived += OnTokenReceived;
        FirebaseMessaging.MessageReceived += OnMessageReceived;

        Dictionary<string, object> defaults =
        new Dictionary<string, object>();

        // These are the values that are used if we haven't fetched data from the
        // service yet, or if we ask for values that the service doesn't have:
        defaults.Add("installedwithlink", 0);
        // Defaults must be set before fetching so GetValue has a value even if the fetch fails.
        FirebaseRemoteConfig.SetDefaults(defaults);

        // Start a fetch task.
        // FetchAsync only fetches new data if the current data is older than the provided
        // timespan.  Otherwise it assumes the data is "recent enough", and does nothing.
        // By default the timespan is 12 hours.
        Task fetchTask = FirebaseRemoteConfig.FetchAsync();
        // The continuation can run off Unity's main thread, so FetchComplete should avoid Unity
        // object calls.
        fetchTask.ContinueWith(FetchComplete);
    }

    void LateStart()
    {
        // Read after fetched values are activated; the result is not yet used.
        ConfigValue AdsTag = FirebaseRemoteConfig.GetValue("installedwithlink");
    }

    void FetchComplete(Task fetchTask)
    {
        if (fetchTask.IsCanceled)
        {
            Debug.LogError("Remote Config: Fetch canceled.");
        }
        else if (fetchTask.IsFaulted)
        {
            Debug.LogError("Remote Config: Fetch encountered an error.");
        }
        else if (fetchTask.IsCompleted)
        {
        }

        // Status is checked separately from the task state; only Success activates the new values.
        var info = FirebaseRemoteConfig.Info;
        switch (info.LastFetchStatus)
        {
            case LastFetchStatus.Success:
                FirebaseRemoteConfig.ActivateFetched();
                LateStart();
                break;
            case LastFetchStatus.Failure:
                switch (info.LastFetchFailureReason)
                {
                    case FetchFailureReason.Error:
                        Debug.Log("Remote Config: Fetch failed for unknown reason");
                        break;
                    case FetchFailureReason.Throttled:
                        Debug.Log("Remote Config: Fetch throttled until " + info.ThrottledEndTime);
                        break;
                }
                break;
            case LastFetchStatus.Pending:
                Debug.Log("Remote Config: Latest Fetch call still pending.");
                break;
        }
    }

    public void OnTokenReceived(object sender, TokenReceivedEventArgs token)
    {
        Debug.Log("WWWReceived Registration Token: " + token.Token);
    }

    public void OnMessageReceived(object sender, MessageReceivedEventArgs e)
    {
        var Key = string.Empty;
        var value = string.Empty;
        foreach (KeyValuePair<string, string> pair in e.Message.Data)
        {
            Debug.Log("Data: " + pair.Key + pair.Value);
            Key = pair.Key;
            value = pair.Value;
            FirebaseAnalytics.LogEvent("notification_gifts", new Parameter[]{
                          new Parameter("key_value",  Key + " " + value)});
            switch (Key)
            {
                case "pushnot_freegold":
                    CG_GameManager.Instance.AddGold(int.Parse(value));
                    break;
            }

        }
    }

}
