// Stand-in for Firebase Analytics (Firebase.Analytics): logs each event to the console and keeps
// it in Logged. A plain replacement; not Firebase's code.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Firebase.Analytics
{
    public class Parameter
    {
        public readonly string Name, Value;
        public Parameter(string parameterName, string parameterValue) { Name = parameterName; Value = parameterValue; }
        public override string ToString() => Name + "=" + Value;
    }

    public static class FirebaseAnalytics
    {
        /// <summary>Each event logged, as "name: parameter=value, ...".</summary>
        public static readonly List<string> Logged = new List<string>();

        public static void LogEvent(string name, params Parameter[] parameters)
        {
            string line = name + ": " + string.Join(", ", parameters.Select(p => p.ToString()));
            lock (Logged) Logged.Add(line);
            Console.Error.WriteLine("analytics " + line);
        }
    }
}
