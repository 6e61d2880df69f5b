// Stand-in for UnityEngine.Animator (Unity engine animation): no clip is played and no parameter is
// kept. The scene registers, per trigger, what the clip's animation events would do (RegisterEvent);
// SetTrigger on an active, enabled animator runs them at once; otherwise it does nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private List<string> eventTriggers = new List<string>();
        private List<Action> eventCallbacks = new List<Action>();

        // Stand-in only: what the animation clip reached by `trigger` does through its animation
        // events (e.g. a screen's Hide clip ends by calling its Disable method).
        public void RegisterEvent(string trigger, Action callback)
        {
            eventTriggers.Add(trigger);
            eventCallbacks.Add(callback);
        }

        public void SetTrigger(string name)
        {
            List<Action> callbacks = new List<Action>();
            for (int i = 0; i < eventTriggers.Count; i++)
                if (eventTriggers[i] == name) callbacks.Add(eventCallbacks[i]);

            if (!enabled || !gameObject.activeInHierarchy) return;
            foreach (Action callback in callbacks)
                callback();
        }

        public void ResetTrigger(string name) { }

        public void SetFloat(string name, float value) { }

        internal override void Engine_OnCloned(Component original)
        {
            // The copy keeps the registered events (same callbacks) in lists of its own.
            eventTriggers = new List<string>(eventTriggers);
            eventCallbacks = new List<Action>(eventCallbacks);
        }
    }
}
