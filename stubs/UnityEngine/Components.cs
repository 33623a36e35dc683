// Stand-in for Unity's engine components that src/ drives (Sprite, Animator, AudioSource, AudioClip,
// Camera, Rigidbody2D, ParticleSystem): they keep their state, and the Animator fires the animation
// events that the host lists, as the clips would.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Sprite : Object { }

    public class AudioClip : Object { }

    public class Animator : Behaviour
    {
        /// <summary>State, trigger or bool name to the method that its clip's animation event calls.</summary>
        public static Dictionary<string, string> events = new Dictionary<string, string>();
        /// <summary>States whose clip turns its object's Text on as it plays.</summary>
        public static HashSet<string> showText = new HashSet<string>();
        static List<(Animator animator, string key, int frame)> pending = new List<(Animator, string, int)>();

        public string state;
        public HashSet<string> triggers = new HashSet<string>();
        public Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void Play(string stateName)
        {
            state = stateName;
            if (showText.Contains(stateName)) GetComponent<UI.Text>().enabled = true;
            Queue(stateName);
        }

        public void SetTrigger(string name)
        {
            triggers.Add(name);
            Queue(name);
        }

        public void SetBool(string name, bool value)
        {
            bool was = GetBool(name);
            bools[name] = value;
            if (value && !was) Queue(name);
            if (!value) pending.RemoveAll(p => p.animator == this && p.key == name);
        }

        public bool GetBool(string name) => bools.TryGetValue(name, out var v) && v;

        void Queue(string key)
        {
            if (events.ContainsKey(key)) pending.Add((this, key, Time.frameCount + 1));
        }

        /// <summary>Called by the host once a frame: runs the events queued in an earlier frame.</summary>
        public static void FireDue()
        {
            var due = pending.Where(p => p.frame <= Time.frameCount).ToList();
            pending.RemoveAll(due.Contains);
            foreach (var p in due)
            {
                if (!p.animator.gameObject.destroyed) p.animator.gameObject.SendMessage(events[p.key]);
            }
        }
    }

    /// <summary>Plays nothing: prints one line naming the clip that it would play.</summary>
    public class AudioSource : Behaviour
    {
        public float volume = 1f;
        public AudioClip clip;
        public bool loop;

        public void Play()
        {
            Console.WriteLine("[audio] " + clip?.name + (loop ? ", looping" : "") + ", volume " + volume);
        }

        public void PlayOneShot(AudioClip oneShot)
        {
            Console.WriteLine("[audio] " + oneShot?.name + ", once, volume " + volume);
        }
    }

    public class Camera : Behaviour
    {
        public Color backgroundColor;
    }

    public class Rigidbody2D : Component
    {
        public Vector2 force;

        public void AddForce(Vector2 f) { force = new Vector2(force.x + f.x, force.y + f.y); }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying;

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }
}
