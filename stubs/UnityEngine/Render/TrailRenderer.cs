// Stand-in for UnityEngine.TrailRenderer (Unity engine rendering): records the points its object passes
// through (one each frame it has moved at least minVertexDistance) and drops those older than `time`;
// Clear empties them. Nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5f;
        public bool emitting { get; set; } = true;
        public float minVertexDistance { get; set; } = 0.1f;
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;

        private List<Vector3> points = new List<Vector3>();
        private List<float> pointTimes = new List<float>();
        private bool hooked;

        public void Clear()
        {
            points.Clear();
            pointTimes.Clear();
        }

        internal override void Engine_OnAdded()
        {
            Hook();
        }

        internal override void Engine_OnCloned(Component original)
        {
            base.Engine_OnCloned(original);
            hooked = false;
            Hook();
        }

        private void Hook()
        {
            if (hooked) return;
            hooked = true;
            Engine.LateFrameHooks += Sample;
        }

        private void Sample()
        {
            if (this == null)
            {
                Engine.LateFrameHooks -= Sample;
                return;
            }
            if (gameObject.isPrefab || !gameObject.activeInHierarchy || !enabled) return;

            while (pointTimes.Count > 0 && Time.time - pointTimes[0] > time)
            {
                points.RemoveAt(0);
                pointTimes.RemoveAt(0);
            }
            Vector3 position = transform.position;
            if (emitting && (points.Count == 0 || Vector3.Distance(points[points.Count - 1], position) >= minVertexDistance))
            {
                points.Add(position);
                pointTimes.Add(Time.time);
            }
        }
    }
}
