// Stand-in for the Firebase Analytics SDK: each logged event is printed with its parameters.
using System;
using System.Collections.Generic;

namespace Firebase.Analytics
{
    public class Parameter
    {
        internal readonly string Name;
        internal readonly string Value;

        public Parameter(string parameterName, string parameterValue)
        {
            Name = parameterName;
            Value = parameterValue;
        }
    }

    public static class FirebaseAnalytics
    {
        /// <summary>
        /// Both overloads only print; the SDK records the events.
        /// </summary>
        public static void LogEvent(string name)
        {
            Console.WriteLine("Firebase: LogEvent " + name);
        }

        public static void LogEvent(string name, params Parameter[] parameters)
        {
            List<string> pairs = new List<string>();
            foreach (Parameter parameter in parameters)
            {
                pairs.Add(parameter.Name + "=" + parameter.Value);
            }
            Console.WriteLine("Firebase: LogEvent " + name + " {" + string.Join(", ", pairs) + "}");
        }
    }
}
