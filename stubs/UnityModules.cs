// Stand-in for the Unity modules and packages the scripts use (UI, TextMesh Pro, AI navigation,
// scene management, post-processing): plain classes holding the state the game sets.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void Invoke() { foreach (var call in listeners.ToList()) call(); }

        /// <summary>A copy whose listeners call the same methods on the targets that remap gives.</summary>
        internal UnityEvent Copy(Func<object, object> remap)
        {
            var copy = new UnityEvent();
            foreach (var call in listeners)
                copy.listeners.Add(call.Target is Object target
                    ? (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), remap(target), call.Method) : call);
            return copy;
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
        public float fillAmount = 1;
    }

    public class Button : Component
    {
        public bool interactable = true;
        public Events.UnityEvent onClick = new Events.UnityEvent();
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Component
    {
        public string text = "";
    }
}

namespace UnityEngine.AI
{
    /// <summary>Moves straight toward its destination at its speed; there is no NavMesh.</summary>
    public class NavMeshAgent : Component
    {
        public float speed = 3.5f;
        private Vector3 destination;
        private bool moving;
        public Vector3 velocity { get; private set; }

        public bool Warp(Vector3 newPosition) { transform.position = newPosition; moving = false; velocity = Vector3.zero; return true; }
        public bool SetDestination(Vector3 target) { destination = target; moving = true; return true; }

        internal void Move(float deltaTime)
        {
            if (!moving) return;
            var offset = destination - transform.position;
            var distance = offset.magnitude;
            moving = distance > speed * deltaTime;
            velocity = moving ? offset * (speed / distance) : Vector3.zero;
            transform.position = moving ? transform.position + velocity * deltaTime : destination;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>The scene is swapped at the start of the next frame.</summary>
        public static void LoadScene(int sceneBuildIndex) => Engine.pendingScene = sceneBuildIndex;
    }
}

namespace UnityEngine.Rendering.PostProcessing
{
    public class PostProcessProfile : Object { }

    public class PostProcessVolume : Component
    {
        public PostProcessProfile profile;
    }
}
