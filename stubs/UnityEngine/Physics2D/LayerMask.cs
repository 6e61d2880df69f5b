// Stand-in for UnityEngine.LayerMask (Unity engine layers): a bit mask of layers, and the project's layer
// names (the engine's built-in ones; user layers are defined by the scene code with DefineLayer).
using System;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        private int mask;

        private static readonly string[] names = new string[32];

        static LayerMask()
        {
            names[0] = "Default";
            names[1] = "TransparentFX";
            names[2] = "Ignore Raycast";
            names[4] = "Water";
            names[5] = "UI";
        }

        public static implicit operator int(LayerMask mask) => mask.mask;
        public static implicit operator LayerMask(int intVal) => new LayerMask { mask = intVal };

        /// <summary>Stand-in only: names a user layer, as the project's tag manager settings do.</summary>
        public static void DefineLayer(int layer, string layerName) { names[layer] = layerName; }

        public static int NameToLayer(string layerName)
        {
            for (int i = 0; i < 32; i++) if (names[i] == layerName) return i;
            return -1;
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames)
            {
                int layer = NameToLayer(n);
                if (layer != -1) mask |= 1 << layer;
            }
            return mask;
        }
    }
}
