/*
 * Draws one quad textured with a camera snapshot and blurs that snapshot step by step.
 * CaptureTexture must run first: it builds the blur material from blurShader and renders
 * Camera.main once into a render texture 960 pixels high and aspect × 960 wide, which becomes the
 * output texture. ZoomOut then starts a coroutine that waits a frame and runs one two-pass blur
 * per frame, ping-ponging through a temporary texture. After each pass it marks the material dirty
 * so the quad picks up the new step. OnDestroy releases the output texture and the material.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;


namespace PriviRio.UI {
    /// <summary>
    /// 高斯模糊Image
    /// </summary>
    public class BlurRTGraphic : MaskableGraphic {
        [SerializeField]
        private Camera m_CaptureCamera;
        [SerializeField]
        private Shader m_BlurShader;
        [SerializeField]
        private RenderTexture m_SourceTexture;
        [SerializeField]
        private RenderTexture m_OutputTexture;

        private Material blurMaterial;

        /// <summary>
        /// Default size, used until CaptureTexture replaces it with one based on the camera's
        /// aspect. The blur coroutine also sizes its temporary texture from it.
        /// </summary>
        private Vector2 m_TextureSize = new Vector2(540f, 960f);

        private Rect m_UVRect = new Rect(0f, 0f, 1f, 1f);


        /// <summary>
        /// 模糊着色器
        /// </summary>
        public Shader blurShader {
            get { return m_BlurShader; }
            set { m_BlurShader = value; }
        }

        /// <summary>
        /// Pass count read by AnimBlurIn; ZoomOut overwrites it before each run.
        /// </summary>
        int iterations = 20;

        float radius = 0.8f;

        /// <summary>
        /// 开始动画
        /// </summary>
        /// <param name="iterations">动画时间</param>
        public void ZoomOut(int iterations = 15) {
            this.iterations = iterations;
            StartCoroutine(AnimBlurIn());
        }

        /// <summary>
        /// 截取背景图
        /// </summary>
        public void CaptureTexture() {
            blurMaterial = new Material(m_BlurShader);

            m_CaptureCamera = Camera.main;

            // For example, a 0.5625 aspect gives 540 × 960. The width is truncated to an int when
            // the textures are created.
            m_TextureSize = new Vector2(m_CaptureCamera.aspect * 960f, 960f);

            m_OutputTexture = new RenderTexture((int)m_TextureSize.x, (int)m_TextureSize.y, 0, RenderTextureFormat.ARGB32);
            m_OutputTexture.autoGenerateMips = false;
            m_OutputTexture.filterMode = FilterMode.Bilinear;
            m_OutputTexture.Create();

            m_SourceTexture = new RenderTexture((int)m_TextureSize.x, (int)m_TextureSize.y, 0, RenderTextureFormat.ARGB32);
            m_SourceTexture.autoGenerateMips = false;
            m_SourceTexture.filterMode = FilterMode.Bilinear;
            m_SourceTexture.Create();

            enabled = false;
            m_CaptureCamera.targetTexture = m_SourceTexture;
            RenderTexture.active = m_SourceTexture;

            // Render is synchronous, so the snapshot is complete when it returns. The camera's
            // target is cleared right after so later frames draw as before.
            m_CaptureCamera.Render();
            m_CaptureCamera.targetTexture = null;

            enabled = true;

            Destroy(m_OutputTexture);
            // The source texture becomes the output that the quad samples, and the blur passes
            // then write back into it.
            m_OutputTexture = m_SourceTexture;
            SetMaterialDirty();
        }

        /// <summary>
        /// 模糊动画协同
        /// </summary>
        /// <returns></returns>
        private IEnumerator AnimBlurIn() {
            // Waits one frame first, so the unblurred snapshot is shown before the blurring
            // starts.
            yield return null;
            if (iterations > 0 && radius > 0) {
                RenderTexture blurRT = new RenderTexture((int)m_TextureSize.x, (int)m_TextureSize.y, 0, RenderTextureFormat.ARGB32);
                blurRT.autoGenerateMips = false;
                blurRT.filterMode = FilterMode.Bilinear;
                blurRT.Create();

                int curr = 0;
                while (curr < iterations) {
                    // The offset triples with each pass, reaching radius / 300 on the last. With
                    // radius 0.8 and 15 passes, pass 14 uses about 0.00267 and pass 13 a third of
                    // that.
                    float iterationRadius = radius / 300 * Mathf.Pow(3, curr) / Mathf.Pow(3, iterations - 1);
                    float angle = curr * 0.7853982f / iterations;//45 /iterations
                    Vector2 vector = new Vector2(Mathf.Sin(angle), Mathf.Cos(angle)) * iterationRadius;

                    // Stretches the offset on the shorter axis so it spans the same number of
                    // pixels on both axes; 540 × 960 gives (1.778, 1).
                    Vector2 viewMultiplier = new Vector2(1, 1.0f / m_TextureSize.y * m_TextureSize.x);
                    if (m_TextureSize.x < m_TextureSize.y)
                        viewMultiplier = new Vector2(1.0f / m_TextureSize.x * m_TextureSize.y, 1);

                    Vector4 parameter = new Vector4(vector.x * viewMultiplier.x, vector.y * viewMultiplier.y, 0f, 0f);
                    parameter.z = -parameter.x;
                    parameter.w = -parameter.y;

                    blurMaterial.SetVector("_Parameter", parameter);
                    // The first pass blurs along the offset into blurRT; the second pass blurs
                    // along the perpendicular (y, −x) back into the output texture.
                    Graphics.Blit(m_OutputTexture, blurRT, blurMaterial, 0);

                    parameter = new Vector4(vector.y * viewMultiplier.x, -vector.x * viewMultiplier.y, 0f, 0f);

                    parameter.z = -parameter.x;
                    parameter.w = -parameter.y;

                    blurMaterial.SetVector("_Parameter", parameter);
                    Graphics.Blit(blurRT, m_OutputTexture, blurMaterial, 0);

                    // If iterations or radius is not positive, no pass runs and the snapshot stays
                    // sharp.
                    blurRT.DiscardContents();
                    ++curr;
                    SetMaterialDirty();

                    yield return null;
                }
                Destroy(blurRT);
            }
        }

        protected override void OnDestroy() {
            // Frees what CaptureTexture made: the captured texture and the blur material.
            Destroy(m_OutputTexture);
            Destroy(blurMaterial);
            base.OnDestroy();
        }

        public override Texture mainTexture {
            get { return m_OutputTexture; }
        }

        protected override void OnPopulateMesh(VertexHelper vh) {
            vh.Clear();
            var rectd = GetPixelAdjustedRect();
            var rect = new Vector4(rectd.x, rectd.y, rectd.x + rectd.width, rectd.y + rectd.height);
            Color32 color32 = color;
            // Vertices go bottom-left, top-left, top-right, bottom-right, with UVs from the full
            // 0–1 rect, and two triangles cover the quad.
            vh.AddVert(new Vector3(rect.x, rect.y), color32, new Vector2(m_UVRect.xMin, m_UVRect.yMin));
            vh.AddVert(new Vector3(rect.x, rect.w), color32, new Vector2(m_UVRect.xMin, m_UVRect.yMax));
            vh.AddVert(new Vector3(rect.z, rect.w), color32, new Vector2(m_UVRect.xMax, m_UVRect.yMax));
            vh.AddVert(new Vector3(rect.z, rect.y), color32, new Vector2(m_UVRect.xMax, m_UVRect.yMin));
            vh.AddTriangle(0, 1, 2);
            vh.AddTriangle(2, 3, 0);
        }
    }
}
