// Stand-in for Unity's UI (UnityEngine.UI, UnityEngine.EventSystems, UnityEngine.Events): the components keep their
// state; a Button answers OnPointerClick with its onClick; a Text lays its characters out in a row; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) { calls.Add(call); }
        public void RemoveListener(UnityAction call) { calls.Remove(call); }
        public void RemoveAllListeners() { calls.Clear(); }
        public void Invoke() { foreach (var call in calls.ToArray()) call?.Invoke(); }
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { calls.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { calls.Remove(call); }
        public void RemoveAllListeners() { calls.Clear(); }
        public void Invoke(T0 arg) { foreach (var call in calls.ToArray()) call?.Invoke(arg); }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position, delta, pressPosition;
        public GameObject rawPointerPress, pointerPress;
        public List<GameObject> hovered = new List<GameObject>();
    }

    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class VertexHelper
    {
        readonly List<UIVertex> vertices = new List<UIVertex>();
        public int currentVertCount => vertices.Count;
        public void Clear() { vertices.Clear(); }
        public void AddUIVertexQuad(UIVertex[] verts) { vertices.AddRange(verts); }
        public void PopulateUIVertex(ref UIVertex vertex, int i) { vertex = vertices[i]; }
        public void GetUIVertexStream(List<UIVertex> stream) { stream.Clear(); stream.AddRange(vertices); }
    }

    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
        [SerializeField] Material material_;
        /// <summary>
        /// An unset material stays null here, while Unity's Graphic gives its default material.
        /// </summary>
        public virtual Material material { get => material_; set => material_ = value; }
        /// <summary>Not Unity's: the mesh of the last rebuild, what would be drawn.</summary>
        [NonSerialized] public VertexHelper mesh = new VertexHelper();
        public RectTransform rectTransform
        {
            get
            {
                if (!(transform is RectTransform)) gameObject.AddComponent<RectTransform>();
                return (RectTransform)transform;
            }
        }
        /// <summary>Rebuilds the mesh at once (Unity waits for the canvas update).</summary>
        public virtual void SetVerticesDirty() { OnPopulateMesh(mesh); }
        public virtual void SetLayoutDirty() { }
        public virtual void SetMaterialDirty() { }
        public virtual void SetAllDirty() { SetLayoutDirty(); SetVerticesDirty(); SetMaterialDirty(); }
        protected virtual void OnPopulateMesh(VertexHelper vh) { vh.Clear(); }
    }

    public class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
        public float fillAmount = 1;
        public bool preserveAspect;
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] protected string m_Text = string.Empty;
        public virtual string text { get => m_Text; set { m_Text = value ?? string.Empty; SetVerticesDirty(); } }
        [SerializeField] int fontSize_ = 14;
        public int fontSize { get => fontSize_; set { fontSize_ = value; SetVerticesDirty(); } }
        public Font font;
        public bool supportRichText = true;
        /// <summary>A character is half the font size wide; a line is the font size high.</summary>
        public virtual float preferredWidth
        {
            get { float w = 0; foreach (var line in text.Split('\n')) w = Math.Max(w, line.Length * fontSize * 0.5f); return w; }
        }
        public virtual float preferredHeight => text.Split('\n').Length * fontSize;
        /// <summary>A plain layout: each character a quad, half the font size wide and the font size high, in a row.</summary>
        protected override void OnPopulateMesh(VertexHelper toFill)
        {
            toFill.Clear();
            float w = fontSize * 0.5f;
            for (int i = 0; i < m_Text.Length; i++)
                toFill.AddUIVertexQuad(new[] { new Vector3(i * w, 0), new Vector3(i * w + w, 0), new Vector3(i * w + w, -fontSize), new Vector3(i * w, -fontSize) }
                    .Select(p => new UIVertex { position = p, color = color }).ToArray());
        }
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
        public Graphic targetGraphic;
        /// <summary>
        /// Falls back to an Image on the same object, while Unity's Selectable.image only casts
        /// targetGraphic.
        /// </summary>
        public Image image { get => targetGraphic as Image ?? GetComponent<Image>(); set => targetGraphic = value; }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }
        [NonSerialized] ButtonClickedEvent onClick_ = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get => onClick_; set => onClick_ = value; }
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // Any pointer button clicks here, while Unity's Button answers only the left button.
            if (isActiveAndEnabled && interactable) onClick.Invoke();
        }
    }

    public class Slider : Selectable
    {
        public float minValue = 0, maxValue = 1;
        [SerializeField] float value_;
        /// <summary>
        /// Clamping happens only when value is set, so changing minValue or maxValue later can
        /// leave an out-of-range value. Unity's Slider clamps again then and raises onValueChanged,
        /// which this stub lacks.
        /// </summary>
        public float value { get => value_; set => value_ = Mathf.Clamp(value, minValue, maxValue); }
    }

    public class InputField : Selectable
    {
        public Text textComponent;
        [SerializeField] string text_ = string.Empty;
        public string text { get => text_; set { text_ = value ?? string.Empty; if (textComponent != null) textComponent.text = text_; } }
    }

    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public RectTransform content;
        public bool horizontal = true, vertical = true;
        public Vector2 velocity;
        public virtual void OnBeginDrag(PointerEventData eventData) { }
        /// <summary>Moves the content by the drag along the allowed axes.</summary>
        public virtual void OnDrag(PointerEventData eventData)
        {
            if (content == null) return;
            // The content follows the drag delta with no bounds, elasticity or inertia, and
            // velocity stays as set, unlike Unity's ScrollRect.
            content.localPosition += new Vector3(horizontal ? eventData.delta.x : 0, vertical ? eventData.delta.y : 0, 0);
        }
        public virtual void OnEndDrag(PointerEventData eventData) { }
    }

    public class BaseMeshEffect : UIBehaviour { }

    public class Shadow : BaseMeshEffect
    {
        public Color effectColor = new Color(0, 0, 0, 0.5f);
        public Vector2 effectDistance = new Vector2(1, -1);
    }

    public class Outline : Shadow { }

    public class LayoutGroup : UIBehaviour
    {
        public RectOffset padding = new RectOffset();
    }

    public class HorizontalOrVerticalLayoutGroup : LayoutGroup { public float spacing; }
    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
    public class GridLayoutGroup : LayoutGroup { public Vector2 cellSize, spacing; }

    public class ContentSizeFitter : UIBehaviour { }

    [RequireComponent(typeof(Canvas))] public class GraphicRaycaster : UIBehaviour { }
}
