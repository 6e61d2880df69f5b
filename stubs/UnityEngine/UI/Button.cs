// Stand-in for UnityEngine.UI.Button (Unity UI): a button whose onClick the console player's `click`
// (or a test) invokes, as a tap would.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }
}
