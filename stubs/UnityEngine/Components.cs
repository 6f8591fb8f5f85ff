// Stand-in for the Unity engine: plain data components that the host and a run can read.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object
    {
        public Sprite(string name)
        {
            this.name = name;
        }
    }

    public class SpriteRenderer : Component
    {
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public Sprite sprite { get; set; }
        public int sortingOrder { get; set; }
    }

    // Records the triggers set (until reset) and the bools.
    public class Animator : Behaviour
    {
        public List<string> triggers { get; } = new List<string>();
        public Dictionary<string, bool> bools { get; } = new Dictionary<string, bool>();

        public void SetTrigger(string name) => triggers.Add(name);
        public void ResetTrigger(string name) => triggers.RemoveAll(t => t == name);
        public void SetBool(string name, bool value) => bools[name] = value;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5;
    }

    public class CanvasGroup : Component
    {
        public float alpha { get; set; } = 1;
    }

    public class Collider : Behaviour { }

    // Overlapping spheres (in x and y) of two active objects are triggers: see Engine.
    public class SphereCollider : Collider
    {
        public float radius { get; set; } = 0.5f;
    }

    public class AsyncOperation
    {
        internal string sceneName;

        public bool allowSceneActivation { get; set; } = true;
        public bool isDone { get; internal set; }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Color color { get; set; } = Color.white;
        public float fillAmount { get; set; } = 1;
    }
}
