// Stand-in for Firebase Remote Config (Firebase.RemoteConfig). Its server side is ServerValues,
// which the host or a test sets; when it is null the fetch fails. A plain replacement; not
// Firebase's code.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Firebase.RemoteConfig
{
    public enum LastFetchStatus { Success, Failure, Pending }
    public enum FetchFailureReason { Invalid, Throttled, Error }

    public class ConfigInfo
    {
        public LastFetchStatus LastFetchStatus = LastFetchStatus.Pending;
        public FetchFailureReason LastFetchFailureReason;
        public DateTime ThrottledEndTime;
    }

    public class ConfigValue
    {
        public string StringValue { get; internal set; }
        public long LongValue => long.TryParse(StringValue, out var v) ? v : 0;
    }

    public static class FirebaseRemoteConfig
    {
        /// <summary>The values that the service holds; null when it cannot be reached.</summary>
        public static Dictionary<string, string> ServerValues = new Dictionary<string, string>();
        static readonly Dictionary<string, string> defaults = new Dictionary<string, string>();
        static Dictionary<string, string> fetched;
        static readonly Dictionary<string, string> activeValues = new Dictionary<string, string>();
        public static ConfigInfo Info { get; private set; } = new ConfigInfo();

        public static void SetDefaults(IDictionary<string, object> values)
        {
            lock (activeValues) foreach (var pair in values) defaults[pair.Key] = pair.Value.ToString();
        }

        public static Task FetchAsync()
        {
            lock (activeValues)
            {
                var server = ServerValues;
                // A failed fetch leaves what an earlier one fetched waiting for activation.
                if (server != null) fetched = new Dictionary<string, string>(server);
                // Every fetch in this stub reports Error as the failure reason and leaves
                // ThrottledEndTime unset, so the Throttled case that the real service can report
                // never occurs here.
                Info = new ConfigInfo
                {
                    LastFetchStatus = server == null ? LastFetchStatus.Failure : LastFetchStatus.Success,
                    LastFetchFailureReason = FetchFailureReason.Error,
                };
            }
            // The fetch is already done when this stub returns, unlike the real FetchAsync, whose
            // task completes after a request to the service.
            return Task.CompletedTask;
        }

        public static bool ActivateFetched()
        {
            lock (activeValues)
            {
                if (fetched == null) return false;
                foreach (var pair in fetched) activeValues[pair.Key] = pair.Value;
                fetched = null;
                return true;
            }
        }

        public static ConfigValue GetValue(string key)
        {
            lock (activeValues)
                return new ConfigValue { StringValue = activeValues.TryGetValue(key, out var v) || defaults.TryGetValue(key, out v) ? v : string.Empty };
        }

        internal static void Clear()
        {
            lock (activeValues)
            {
                ServerValues = new Dictionary<string, string>();
                defaults.Clear();
                activeValues.Clear();
                fetched = null;
                Info = new ConfigInfo();
            }
        }
    }
}
