// Stand-in for the Firebase Analytics SDK (Firebase.Analytics): each call logs one line through EngineLoop.Log.
using System.Globalization;
using System.Text;
using UnityEngine;

namespace Firebase.Analytics
{
    public class Parameter
    {
        internal readonly string Name;
        internal readonly string Value;

        public Parameter(string name, string value)
        {
            Name = name;
            Value = value;
        }

        public Parameter(string name, long value) : this(name, value.ToString(CultureInfo.InvariantCulture))
        {
        }

        public Parameter(string name, double value) : this(name, value.ToString(CultureInfo.InvariantCulture))
        {
        }
    }

    public static class FirebaseAnalytics
    {
        /// <summary>
        /// Event names are not checked here, while Firebase drops events whose names break its
        /// length and character rules.
        /// </summary>
        public static void LogEvent(string name)
        {
            Write("[analytics] " + name);
        }

        public static void LogEvent(string name, params Parameter[] parameters)
        {
            StringBuilder line = new StringBuilder("[analytics] ").Append(name);
            if (parameters != null)
            {
                foreach (Parameter p in parameters)
                {
                    line.Append(' ').Append(p.Name).Append('=').Append(p.Value);
                }
            }
            Write(line.ToString());
        }

        public static void SetUserProperty(string name, string value)
        {
            Write("[analytics] user_property " + name + "=" + value);
        }

        private static void Write(string line)
        {
            EngineLoop.Log(line);
        }
    }
}
