// Stand-in for the engine's UI graphics (UnityEngine.UI): Graphic, Image and Text, the mesh effect
// base with Shadow, and VertexHelper/UIVertex holding a triangle stream that effects rewrite.
// Nothing is drawn: colours, sprites and texts are kept as values.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
        public virtual Material material { get; set; }
        public virtual bool Raycast(Vector2 sp, Camera eventCamera) => isActiveAndEnabled;
        // No mesh is drawn, so nothing waits for a rebuild.
        public virtual void SetVerticesDirty() { }
        protected virtual void OnPopulateMesh(VertexHelper vh) => vh.Clear();
    }

    public class Image : Graphic
    {
        float fill = 1;
        public Sprite sprite { get; set; }
        public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
        public bool resizeTextForBestFit { get; set; }
        public int resizeTextMaxSize { get; set; } = 40;
        // Nothing is laid out, so the text fits at the largest size allowed.
        public TextGenerator cachedTextGenerator => new TextGenerator { fontSizeUsedForBestFit = resizeTextMaxSize };
    }

    public class TextGenerator
    {
        public int fontSizeUsedForBestFit { get; internal set; }
    }

    public struct UIVertex
    {
        public Vector3 position;
        public Color32 color;
    }

    public class VertexHelper
    {
        readonly List<UIVertex> stream = new List<UIVertex>();
        public void Clear() => stream.Clear();
        public void GetUIVertexStream(List<UIVertex> verts) { verts.Clear(); verts.AddRange(stream); }
        public void AddUIVertexTriangleStream(List<UIVertex> verts) => stream.AddRange(verts);
    }

    public abstract class BaseMeshEffect : UIBehaviour
    {
        protected Graphic graphic => GetComponent<Graphic>();
        public abstract void ModifyMesh(VertexHelper vh);
    }

    // Adds one copy of the mesh behind it, offset and darkened.
    public class Shadow : BaseMeshEffect
    {
        [SerializeField] Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);
        [SerializeField] Vector2 m_EffectDistance = new Vector2(1f, -1f);

        public override void ModifyMesh(VertexHelper vh)
        {
            if (!IsActive()) return;
            var verts = new List<UIVertex>();
            vh.GetUIVertexStream(verts);
            for (int i = 0, n = verts.Count; i < n; i++)
            {
                var v = verts[i];
                verts.Add(v);
                v.position += (Vector3)m_EffectDistance;
                v.color = m_EffectColor;
                verts[i] = v;
            }
            vh.Clear();
            vh.AddUIVertexTriangleStream(verts);
        }
    }
}
