/*
 * A process-wide store of untyped editor state values keyed by string, reached through the static
 * Instance.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace Wellemex.App.Editor
{
    public class EditorStateVariables
    {
        private readonly Dictionary<string, object> __stateVariables;

        public static EditorStateVariables Instance { get; }

        static EditorStateVariables()
        {
            Instance = new EditorStateVariables();
        }

        public object this[string key]
        {
            // A missing key throws KeyNotFoundException, so check HasKey first. The setter adds or
            // overwrites.
            get { return __stateVariables[key]; }
            set { __stateVariables[key] = value; }
        }

        public EditorStateVariables()
        {
            __stateVariables = new Dictionary<string, object>();
        }

        public bool HasKey(string key) {
            return __stateVariables.ContainsKey(key);
        }
    }
}
