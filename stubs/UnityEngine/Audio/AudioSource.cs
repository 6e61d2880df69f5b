// Stand-in for UnityEngine.AudioSource (Unity engine audio) and its speaker: a clip plays for its
// length divided by |pitch| (or forever if loop), timed in unscaled real time as audio is; the speaker
// prints `[sound] <clip name>` each time a clip starts on a source that is not muted.
using System;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public bool loop { get; set; }
        public bool mute { get; set; }

        private AudioClip _clip;
        private float _pitch = 1f;
        private bool playing;
        private bool paused;
        // The clip position (seconds) at realtime `baseRealTime`; playback runs on from there.
        private float basePosition;
        private float baseRealTime;

        public AudioClip clip
        {
            get { return _clip; }
            set
            {
                if (ReferenceEquals(_clip, value)) return;
                // Changing the clip stops what was playing.
                playing = false;
                paused = false;
                basePosition = 0f;
                _clip = value;
            }
        }

        public float pitch
        {
            get { return _pitch; }
            set
            {
                if (playing && !paused)
                {
                    basePosition = RawPosition();
                    baseRealTime = Time.realtimeSinceStartup;
                }
                _pitch = value;
            }
        }

        public bool isPlaying
        {
            get
            {
                if (!playing || paused || _clip == null || !enabled || !gameObject.activeInHierarchy) return false;
                if (loop) return true;
                return RawPosition() < _clip.length;
            }
        }

        private float RawPosition()
        {
            return basePosition + (Time.realtimeSinceStartup - baseRealTime) * Math.Abs(_pitch);
        }

        public void Play()
        {
            StartAt(0f, "");
        }

        public void PlayDelayed(float delay)
        {
            // The clip's position counts from minus the delay, so it is heard (and ends) that much later.
            StartAt(-delay * Math.Abs(_pitch), delay > 0f ? " (in " + delay.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture) + " s)" : "");
        }

        private void StartAt(float position, string note)
        {
            if (_clip == null || !enabled || !gameObject.activeInHierarchy) return;
            playing = true;
            paused = false;
            basePosition = position;
            baseRealTime = Time.realtimeSinceStartup;
            Speak(_clip, note);
        }

        public void Stop()
        {
            playing = false;
            paused = false;
            basePosition = 0f;
        }

        public void Pause()
        {
            if (!playing || paused) return;
            basePosition = RawPosition();
            paused = true;
        }

        public void UnPause()
        {
            if (!playing || !paused) return;
            paused = false;
            baseRealTime = Time.realtimeSinceStartup;
            if (loop || basePosition < _clip.length) Speak(_clip, " (resumed)");
        }

        private void Speak(AudioClip clip, string note)
        {
            if (mute) return;
            string text = "[sound] " + clip.name + note;
            if (loop) text += " (loop)";
            if (_pitch != 1f) text += " (pitch " + _pitch.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture) + ")";
            Console.WriteLine(text);
        }
    }
}
