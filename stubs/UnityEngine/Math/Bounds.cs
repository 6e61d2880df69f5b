// Stand-in for UnityEngine.Bounds (Unity engine math): an axis-aligned box; the game reads only its
// size, so only the size is kept.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Bounds
    {
        public Vector3 size { get; set; }
    }
}
