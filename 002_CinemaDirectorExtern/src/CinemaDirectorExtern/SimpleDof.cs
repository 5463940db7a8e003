/*
 * A depth-of-field style effect. It first blurs the frame with the Gaussian blur shader, the same
 * way Blur does. The "Cinema/SimpleDof" material then combines the sharp source with that blurred
 * copy so that a chosen area stays clear. Trigger builds both materials, and the blurred texture
 * must stay alive until the final blit has used it.
 */
using UnityEngine;
using CinemaDirector;

/*
 * dof也是要进行模糊化的，所以也需要降采样和模糊的参数设置。
 */
namespace CinemaDirectorExtern
{
    [CutsceneItem("Effect", "SimpleDOF", CutsceneItemGenre.EffectItem)]
    public class SimpleDof : PostprocessBase
    {
        /// <summary>
        /// A second material for the "Cinema/GaussBlur" passes; the base class's mMaterial does the
        /// final mix. The blur settings below are private fields without SerializeField, so Unity
        /// does not serialize them and they keep their initial values.
        /// </summary>
        private Material mMaterialBlur;

        //降采样次数
        [Range(0, 6)]
        [Tooltip("[降采样次数]向下采样的次数。此值越大,则采样间隔越大,需要处理的像素点越少,运行速度越快。")]
        private int DownSampleNum = 2;

        //模糊扩散度
        [Range(0.0f, 20.0f)]
        [Tooltip("[模糊扩散度]进行高斯模糊时，相邻像素点的间隔。此值越大相邻像素间隔越远，图像越模糊。但过大的值会导致失真。")]
        private float BlurSpreadSize = 3.0f;

        //迭代次数
        [Range(0, 8)]
        [Tooltip("[迭代次数]此值越大,则模糊操作的迭代次数越多，模糊效果越好，但消耗越大。")]
        private int BlurIterations = 3;

        //清晰区域范围
        [Range(0.0f, 1.0f)]
        [Tooltip("[清晰区域范围]此值越大,这清晰的区域范围越大，反之亦然。")]
        public float SizeOfClearArea = 0.2f;

        /// <summary>
        /// Passed straight to the shader as _PositionOfArea.
        /// </summary>
        public Vector2 PositionOfClearArea = new Vector2(0.0f, 0.0f);

        public override void Trigger()
        {
            TriggerBase("Cinema/SimpleDof");

            mMaterialBlur = new Material(Shader.Find("Cinema/GaussBlur"));
            mMaterialBlur.hideFlags = HideFlags.HideAndDontSave;
        }

        public override void End()
        {
            EndBase();
        }

        protected override void RenderImageEffect(RenderTexture sourceTexture, RenderTexture destTexture)
        {
            //模糊图像
            float rtW = 1.0f / ((1.0f * (1 << DownSampleNum)));
            // With the initial values of 2 downsamples and a spread of 3, the blur offset starts
            // at 3/4 = 0.75. Each of the 3 iterations adds one more, giving 0.75, 1.75 and 2.75.
            mMaterialBlur.SetFloat("_DownSampleValue", BlurSpreadSize * rtW);
            sourceTexture.filterMode = FilterMode.Bilinear;

            int rtWidth = sourceTexture.width >> DownSampleNum;
            int rtHeight = sourceTexture.height >> DownSampleNum;

            RenderTexture tex0x0 = RenderTexture.GetTemporary(rtWidth, rtHeight, 0, sourceTexture.format);
            tex0x0.filterMode = FilterMode.Bilinear;
            Graphics.Blit(sourceTexture, tex0x0, mMaterialBlur, 0);
            for (int i = 0; i < BlurIterations; i++)
            {
                float iterationOffs = (i * 1.0f);
                mMaterialBlur.SetFloat("_DownSampleValue", BlurSpreadSize * rtW + iterationOffs);
                RenderTexture tex1x1 = RenderTexture.GetTemporary(rtWidth, rtHeight, 0, sourceTexture.format);
                Graphics.Blit(tex0x0, tex1x1, mMaterialBlur, 1);
                RenderTexture.ReleaseTemporary(tex0x0);
                tex0x0 = tex1x1;
                tex1x1 = RenderTexture.GetTemporary(rtWidth, rtHeight, 0, sourceTexture.format);

                Graphics.Blit(tex0x0, tex1x1, mMaterialBlur, 2);
                RenderTexture.ReleaseTemporary(tex0x0);
                tex0x0 = tex1x1;

            }
            // tex0x0 holds the blurred, downsampled image, and the final blit samples it as
            // _BlurTex alongside the full-size source.
            mMaterial.SetTexture("_BlurTex", tex0x0);
            mMaterial.SetFloat("_BounceMin", SizeOfClearArea);
            // The shader receives a band 0.45 wide above SizeOfClearArea; for 0.2 the bounds are
            // 0.2 and 0.65.
            mMaterial.SetFloat("_BounceMax", SizeOfClearArea + 0.45f);
            mMaterial.SetVector("_PositionOfArea", PositionOfClearArea);

            Graphics.Blit(sourceTexture, destTexture, mMaterial, 0);
            // The texture is released only after the blit, because the material refers to it until
            // then.
            RenderTexture.ReleaseTemporary(tex0x0);
        }
    }
}
