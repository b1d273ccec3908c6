// Stands in for Unity UI (UnityEngine.UI, EventSystems base): graphics, buttons, scroll rects and layout as plain state, no drawing.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.EventSystems;

    public class Graphic : UIBehaviour
    {
        [SerializeField] internal Color m_Color = Color.white;
        [SerializeField] internal Material m_Material;
        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
        public virtual Material material { get { return m_Material; } set { m_Material = value; } }
        public RectTransform rectTransform => (RectTransform)transform;
        /// <summary>
        /// Does nothing in this stub, since no mesh is built, unlike Unity, which marks the graphic
        /// for a mesh rebuild.
        /// </summary>
        public virtual void SetVerticesDirty() { }
        public virtual void SetNativeSize() { }
    }

    public class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        [SerializeField] internal Sprite m_Sprite;
        [SerializeField] internal float m_FillAmount = 1;
        Sprite m_OverrideSprite;
        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public Sprite overrideSprite { get { return m_OverrideSprite ? m_OverrideSprite : m_Sprite; } set { m_OverrideSprite = value; } }
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
        public override void SetNativeSize()
        {
            var s = overrideSprite;
            // Takes the sprite's pixel size as it is, while Unity's Image also divides it by the
            // image's pixels-per-unit value.
            if (s) rectTransform.sizeDelta = s.rect.size;
        }
    }

    public class RawImage : MaskableGraphic
    {
        [SerializeField] internal Texture m_Texture;
        public Texture texture { get { return m_Texture; } set { m_Texture = value; } }
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] internal string m_Text = "";
        [SerializeField] internal int m_FontSize = 14;
        public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
        public int fontSize { get { return m_FontSize; } set { m_FontSize = value; } }
    }

    public class Selectable : UIBehaviour
    {
        [SerializeField] internal bool m_Interactable = true;
        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
        // Parent CanvasGroups can switch interaction off (unless a group ignores its parents).
        public virtual bool IsInteractable()
        {
            if (!m_Interactable) return false;
            for (var t = transform; t != null; t = t.parent)
                foreach (var g in t.GetComponents<CanvasGroup>())
                {
                    if (g.enabled && !g.interactable) return false;
                    if (g.enabled && g.ignoreParentGroups) return true;
                }
            return true;
        }
    }

    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        [SerializeField] internal ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }
        internal void Press()
        {
            if (IsActive() && IsInteractable()) m_OnClick.Invoke();
        }
    }

    // Normalized positions as in Unity: 0 = content's bottom/left edge at the view's, 1 = its top/right edge at the view's.
    public class ScrollRect : UIBehaviour
    {
        [SerializeField] internal RectTransform m_Content, m_Viewport;
        RectTransform View => m_Viewport != null ? m_Viewport : (RectTransform)transform;

        float GetNormalized(int axis)
        {
            if (m_Content == null) return 0;
            float view = View.rect.size[axis], size = m_Content.rect.size[axis];
            // Content no taller than the view gives 0 here, while Unity gives 1 or 0 by whether
            // the view's lower edge lies above the content's.
            if (size <= view) return 0;
            return (View.rect.min[axis] - (m_Content.anchoredPosition[axis] + m_Content.rect.min[axis])) / (size - view);
        }
        void SetNormalized(int axis, float value)
        {
            if (m_Content == null) return;
            float view = View.rect.size[axis], size = m_Content.rect.size[axis];
            var p = m_Content.anchoredPosition;
            p[axis] = View.rect.min[axis] - value * Math.Max(0, size - view) - m_Content.rect.min[axis];
            m_Content.anchoredPosition = p;
        }
        public float verticalNormalizedPosition { get { return GetNormalized(1); } set { SetNormalized(1, value); } }
    }

    public class GridLayoutGroup : UIBehaviour
    {
        [SerializeField] internal Vector2 m_CellSize = new Vector2(100, 100), m_Spacing;
        public Vector2 cellSize { get { return m_CellSize; } set { m_CellSize = value; } }
        public Vector2 spacing { get { return m_Spacing; } set { m_Spacing = value; } }
    }

    public class CanvasScaler : UIBehaviour
    {
        [SerializeField] internal Vector2 m_ReferenceResolution = new Vector2(800, 600);
        public Vector2 referenceResolution { get { return m_ReferenceResolution; } set { m_ReferenceResolution = value; } }
    }

    public class GraphicRaycaster : UIBehaviour { }

    public abstract class BaseMeshEffect : UIBehaviour
    {
        public Graphic graphic => GetComponent<Graphic>();
        public abstract void ModifyMesh(VertexHelper vh);
    }

    public class VertexHelper
    {
        readonly List<UIVertex> m_Verts = new List<UIVertex>();
        /// <summary>
        /// Nothing in this stub adds vertices, so the count stays 0 and a ModifyMesh loop sees
        /// none, unlike Unity, where the list holds the graphic's mesh.
        /// </summary>
        public int currentVertCount => m_Verts.Count;
        public void PopulateUIVertex(ref UIVertex vertex, int i) => vertex = m_Verts[i];
        public void SetUIVertex(UIVertex vertex, int i) => m_Verts[i] = vertex;
    }
}

namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    [Serializable]
    public struct UIVertex
    {
        public Color32 color;
    }

    public sealed class Canvas : Behaviour
    {
        [SerializeField] internal RenderMode m_RenderMode;
        [SerializeField] internal Camera m_Camera;
        [SerializeField] internal int m_SortingOrder;
        [SerializeField] internal bool m_OverrideSorting;
        public RenderMode renderMode { get { return m_RenderMode; } set { m_RenderMode = value; } }
        public Camera worldCamera { get { return m_Camera; } set { m_Camera = value; } }
        public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }
        public bool overrideSorting { get { return m_OverrideSorting; } set { m_OverrideSorting = value; } }
    }

    public sealed class CanvasGroup : Behaviour
    {
        [SerializeField] internal float m_Alpha = 1;
        [SerializeField] internal bool m_Interactable = true, m_BlocksRaycasts = true, m_IgnoreParentGroups;
        public float alpha { get { return m_Alpha; } set { m_Alpha = Mathf.Clamp01(value); } }
        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
        public bool blocksRaycasts { get { return m_BlocksRaycasts; } set { m_BlocksRaycasts = value; } }
        public bool ignoreParentGroups { get { return m_IgnoreParentGroups; } set { m_IgnoreParentGroups = value; } }
    }

    public static class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) => cam != null ? cam.WorldToScreenPoint(worldPoint) : worldPoint;
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Vector3 world = cam != null ? cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, 0)) : (Vector3)screenPoint;
            localPoint = rect.InverseTransformPoint(world);
            // Always true here, unlike Unity, which returns false when the screen ray does not
            // meet the rect's plane.
            return true;
        }
    }
}
