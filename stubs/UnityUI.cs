// Stand-in for Unity's UI and scene manager (UnityEngine.UI, UnityEngine.EventSystems,
// UnityEngine.Events, UnityEngine.SceneManagement): nothing is drawn; a Graphic catches taps in
// the rectangle of its size around its position, seen top-down.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        readonly List<Action> listeners = new List<Action>();
        public void AddListener(Action call) => listeners.Add(call);
        public void Invoke() => listeners.ToList().ForEach(call => call());
    }

    public class UnityEvent<T>
    {
        readonly List<Action<T>> listeners = new List<Action<T>>();
        public void AddListener(Action<T> call) => listeners.Add(call);
        public void Invoke(T value) => listeners.ToList().ForEach(call => call(value));
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position;
        public PointerEventData(object eventSystem) { }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }
}

namespace UnityEngine.UI
{
    public class VertexHelper
    {
        public int currentVertCount { get; private set; }
        public void Clear() => currentVertCount = 0;
        /// <summary>
        /// Only the count is kept and the position is dropped, whereas Unity's VertexHelper stores
        /// each vertex.
        /// </summary>
        public void AddVert(Vector3 position) => currentVertCount++;
    }

    public class Graphic : Behaviour
    {
        // One helper serves every graphic in turn, so each must clear it first.
        static readonly VertexHelper vertexHelper = new VertexHelper();
        public Vector2 size;
        public int vertexCount { get; private set; }

        // A plain quad over its rectangle.
        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
            for (int i = 0; i < 4; i++) vh.AddVert(transform.position);
        }

        internal override void Tick()
        {
            OnPopulateMesh(vertexHelper);
            vertexCount = vertexHelper.currentVertCount;
        }

        internal bool Holds(Vector2 point) =>
            Math.Abs(point.x - transform.position.x) < size.x / 2 && Math.Abs(point.y - transform.position.z) < size.y / 2;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Material material = new Material();
    }

    public class Button : Behaviour
    {
        public readonly UnityEvent onClick = new UnityEvent();
    }

    public class Dropdown : Behaviour
    {
        public List<string> options = new List<string>();
        public Text captionText;
        public readonly UnityEvent<int> onValueChanged = new UnityEvent<int>();
        int selected;

        public int value
        {
            get => selected;
            // Setting the same index fires onValueChanged again, and an index outside options
            // throws here, unlike Unity, which ignores an unchanged value and clamps the index to
            // the options.
            set
            {
                selected = value;
                captionText.text = options[value];
                onValueChanged.Invoke(value);
            }
        }
    }

    public class GraphicRaycaster : Behaviour
    {
        public void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            // Hits are added in tree order without sorting, unlike Unity, which sorts them by
            // depth so the topmost graphic comes first.
            foreach (var o in Engine.Tree(gameObject).Where(o => o.activeInHierarchy))
                if (o.GetComponent<Graphic>() is Graphic graphic && graphic.enabled && graphic.Holds(eventData.position))
                    resultAppendList.Add(new RaycastResult { gameObject = o });
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // The scene is replaced once the frame ends.
        public static void LoadScene(int sceneBuildIndex) => Engine.nextScene = sceneBuildIndex;
    }
}
