// Stand-in for Unity's animator, audio and UI components: they keep the values the game sets
// (state played, clip and time, text, fill, alpha) so that a host can read them; nothing is drawn
// or heard. Audio time runs with the simulated clock.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        /// <summary>The last state played (the stand-in's view of what is shown).</summary>
        public string CurrentStateName { get; private set; }
        internal readonly List<string> triggers = new List<string>();
        public void Play(string stateName) { CurrentStateName = stateName; }
        public void SetTrigger(string name) { triggers.Add(name); }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = lengthSamples / (float)frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public float time;
        bool playing, paused;
        public bool isPlaying { get { return playing && !paused; } }

        public void Play() { playing = true; paused = false; time = 0; }
        public void Stop() { playing = false; paused = false; time = 0; }
        public void Pause() { paused = true; }
        public void UnPause() { paused = false; }

        internal override void EngineTick(float dt)
        {
            if (!isPlaying || clip == null) return;
            time += dt;
            if (time < clip.length) return;
            if (loop && clip.length > 0) time %= clip.length;
            else Stop();
        }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text = "";
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }
}
