using System.Collections.Generic;
using UnityEngine;

namespace LibraMage.Renderers
{
    /// <summary>
    /// Draws the path a body launched from this object's position would follow under Gravity, as
    /// pellets (child sprites) one TimeStep of flight apart, up to LineOfSight away from the start,
    /// fading out towards the far end. Nothing is drawn until Show; each OnForceUpdate redraws the
    /// path for a new launch velocity.
    /// </summary>
    public class TrajectoryRenderer : MonoBehaviour
    {
        /// <summary>
        /// How the distance compared with LineOfSight is measured. Local: straight from the path's
        /// start point.
        /// </summary>
        public enum DistanceMeasure
        {
            Local
        }

        /// <summary>
        /// How the pellets fade. Frontal: from Opacity at the start to nothing at LineOfSight.
        /// </summary>
        public enum FadeType
        {
            Frontal
        }

        /// <summary>
        /// Stops the path at this many pellets should it never leave the line of sight.
        /// </summary>
        private const int MAX_PELLETS = 100;

        public float TimeStep = 0.05f;
        public float LineOfSight = 5f;
        public DistanceMeasure LineOfSightConstraint = DistanceMeasure.Local;
        public FadeType LineOfSightFadeType = FadeType.Frontal;
        public Vector2 Gravity = new Vector2(0f, -9.81f);
        public float Opacity = 1f;

        private Sprite sprite;
        private List<SpriteRenderer> pellets = new List<SpriteRenderer>();
        private bool isShown;

        /// <summary>
        /// The pellet sprite, given to the pellets already made as well.
        /// </summary>
        public Sprite Sprite
        {
            get { return sprite; }
            set
            {
                sprite = value;
                foreach (SpriteRenderer pellet in pellets)
                {
                    pellet.sprite = sprite;
                }
            }
        }

        public void Show()
        {
            isShown = true;
        }

        public void Hide()
        {
            isShown = false;
            foreach (SpriteRenderer pellet in pellets)
            {
                pellet.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Lays the pellets along the path of launchVelocity, if shown: at flight times TimeStep,
        /// 2 TimeStep, ..., the offset v t + g t² / 2 from this object, for as long as it stays
        /// within LineOfSight.
        /// </summary>
        public void OnForceUpdate(Vector2 launchVelocity)
        {
            if (!isShown)
            {
                return;
            }

            Vector3 origin = transform.position;
            int numPellets = 0;
            for (int i = 1; i <= MAX_PELLETS; i++)
            {
                float time = TimeStep * i;
                Vector2 offset = launchVelocity * time + Gravity * (0.5f * time * time);
                float distance = offset.magnitude;
                if (distance > LineOfSight)
                {
                    break;
                }

                SpriteRenderer pellet = GetPellet(numPellets);
                pellet.transform.position = new Vector3(origin.x + offset.x, origin.y + offset.y, origin.z);
                pellet.color = new Color(1f, 1f, 1f, Opacity * (1f - distance / LineOfSight));
                pellet.gameObject.SetActive(true);
                numPellets++;
            }

            for (int i = numPellets; i < pellets.Count; i++)
            {
                pellets[i].gameObject.SetActive(false);
            }
        }

        private SpriteRenderer GetPellet(int index)
        {
            if (index < pellets.Count)
            {
                return pellets[index];
            }

            GameObject pelletObject = new GameObject("Pellet");
            pelletObject.transform.parent = transform;
            SpriteRenderer pellet = pelletObject.AddComponent<SpriteRenderer>();
            pellet.sprite = sprite;
            pellets.Add(pellet);
            return pellet;
        }
    }
}
