// Stand-in for the DragonBones plug-in that renders the skeletal animations. The animation data is
// missing, so an animation lasts 1 s a play; at its end EventObject.COMPLETE is dispatched with the
// animation's name. The host prints `anim OBJECT NAME` for each animation started.
using System.Collections.Generic;
using UnityEngine;

namespace DragonBones
{
    public delegate void ListenerDelegate<T>(string type, T eventObject);

    public class AnimationState
    {
        public string name;
    }

    public class EventObject
    {
        public const string COMPLETE = "complete";
        public AnimationState animationState;
    }

    public class Animation
    {
        public const float PlayLength = 1f;
        readonly UnityArmatureComponent armature;
        internal string current;
        internal int playsLeft;
        internal float timeInPlay;

        internal Animation(UnityArmatureComponent armature) { this.armature = armature; }

        public bool isPlaying { get { return current != null; } }
        public string lastAnimationName { get; private set; }

        // playTimes: -1 plays once (the animation's default), 0 loops for ever, N plays N times.
        public AnimationState Play(string animationName, int playTimes = -1)
        {
            current = lastAnimationName = animationName;
            playsLeft = playTimes < 0 ? 1 : playTimes;
            timeInPlay = 0;
            EngineHost.Print("anim " + armature.name + " " + animationName);
            return new AnimationState { name = animationName };
        }

        public void Stop() { current = null; }
    }

    public class UnityArmatureComponent : MonoBehaviour
    {
        // Set by the layout: the animation played at start.
        public string animationName;
        public int sortingOrder;
        Animation anim;
        readonly List<KeyValuePair<string, ListenerDelegate<EventObject>>> listeners = new List<KeyValuePair<string, ListenerDelegate<EventObject>>>();

        public Animation animation { get { return anim ?? (anim = new Animation(this)); } }

        public void AddEventListener(string type, ListenerDelegate<EventObject> listener)
        {
            listeners.Add(new KeyValuePair<string, ListenerDelegate<EventObject>>(type, listener));
        }

        void Start()
        {
            if (!string.IsNullOrEmpty(animationName) && !animation.isPlaying) animation.Play(animationName);
        }

        void Update()
        {
            Animation a = animation;
            if (a.current == null) return;
            a.timeInPlay += Time.deltaTime;
            if (a.timeInPlay < Animation.PlayLength - 1e-4f) return;
            a.timeInPlay = 0;
            if (a.playsLeft == 0 || --a.playsLeft > 0) return;
            string name = a.current;
            a.current = null;
            EventObject e = new EventObject { animationState = new AnimationState { name = name } };
            foreach (KeyValuePair<string, ListenerDelegate<EventObject>> l in listeners.ToArray())
                if (l.Key == EventObject.COMPLETE) l.Value(EventObject.COMPLETE, e);
        }
    }
}
