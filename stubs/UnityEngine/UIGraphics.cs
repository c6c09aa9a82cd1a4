// Stand-in for UnityEngine.UI's graphics (Graphic, MaskableGraphic, Image, Text, VertexHelper) and UnityEngine.TextAnchor (also used by IMGUI styles). Nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft = 0, UpperCenter = 1, MiddleCenter = 4 }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;

        // [RequireComponent] makes the object's transform a RectTransform.
        public RectTransform rectTransform { get { return (RectTransform)transform; } }

        // The texture the graphic draws with; the stand-in has no default white texture.
        public virtual Texture mainTexture { get { return null; } }

        // With no pixel snapping in the stand-in, the rect itself.
        public Rect GetPixelAdjustedRect() { return rectTransform.rect; }

        // Schedules a material update for the renderer; the stand-in renders nothing.
        public virtual void SetMaterialDirty() { }

        // Where a graphic fills the mesh the renderer would draw; the stand-in renders nothing, so never calls it.
        protected virtual void OnPopulateMesh(VertexHelper vh) { }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced }

        [SerializeField] float m_FillAmount = 1f;

        public Sprite sprite { get; set; }
        public Sprite overrideSprite { get; set; } // shown instead of sprite while set
        public Type type { get; set; } = Type.Simple;
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = value < 0f ? 0f : value > 1f ? 1f : value; } }
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] string m_Text = "";

        public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
        public int fontSize { get; set; } = 14;
        public TextAnchor alignment { get; set; } = TextAnchor.UpperLeft;
    }

    // Where OnPopulateMesh puts vertices and triangles; with nothing drawn, none are kept.
    public class VertexHelper
    {
        public void Clear() { }
        public void AddVert(Vector3 position, Color32 color, Vector2 uv0) { }
        public void AddTriangle(int idx0, int idx1, int idx2) { }
    }
}
