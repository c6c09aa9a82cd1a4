using UnityEngine.UI;

namespace PriviRio.UI
{
    /// <summary>
    /// Draws nothing but still takes raycasts, as an invisible tap area.
    /// </summary>
    public class EmptyGraphic : Graphic
    {
        protected override void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
        }
    }
}
