// Stand-in for the engine's UnityEvent: a list of calls a scene wires to public methods, run in
// order by Invoke.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public abstract class UnityEventBase
    {
        internal abstract UnityEventBase Copy();
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        readonly List<Action> _calls = new List<Action>();

        public void AddListener(Action call) => _calls.Add(call);

        public void Invoke()
        {
            foreach (var call in _calls.ToArray())
            {
                call();
            }
        }

        internal override UnityEventBase Copy()
        {
            var copy = new UnityEvent();
            copy._calls.AddRange(_calls);
            return copy;
        }
    }
}
