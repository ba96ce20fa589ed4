// Stand-in for the Prime31 plug-ins' shared helper (namespace Prime31): Utils.logObject prints an object
// to stdout, lists and tables written out item by item.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Prime31
{
    public static class Utils
    {
        public static void logObject(object o)
        {
            Console.WriteLine(Format(o));
        }

        static string Format(object o)
        {
            if (o == null) return "null";
            if (o is string s) return s;
            var parts = new List<string>();
            if (o is IDictionary d)
            {
                foreach (DictionaryEntry e in d) parts.Add(e.Key + ": " + Format(e.Value));
                return "{" + string.Join(", ", parts) + "}";
            }
            if (o is IEnumerable list)
            {
                foreach (object item in list) parts.Add(Format(item));
                return "[" + string.Join(", ", parts) + "]";
            }
            return o.ToString();
        }
    }
}
