/*
 * Applies a full-screen Gaussian blur while the action runs. Trigger registers the inherited
 * render callback with the "Cinema/GaussBlur" shader, and End unregisters it. While the action is
 * active, RenderImageEffect downsamples the frame with pass 0. It then runs the pair of passes 1
 * and 2 BlurIterations times and copies the result to the destination.
 */
using UnityEngine;
using CinemaDirector;

/*
 * 对整个屏幕进行高斯模糊。首先对屏幕进行降采样。然后对被降采样的图像进行模糊，在这个过程中可以进行多次的模糊，次数越多，模糊效果越好。
 * （在多次模糊的过程中，相邻像素的距离会增加,也就是说，可以只用非常少量的采样实现大范围模糊的效果）。最后再将模糊后图像放缩到屏幕大小。
 * 此方法一般进行2~4次才能得到较好的模糊效果,此方法最后一次会对图像进行放缩，虽然多次放缩和模糊带来的消耗不大。
 * 但屏幕分辨率过大时仍然会影响游戏帧数，可以在调用模糊方法之前进行RenderTexture的缩放。
 * 另外模糊的半径由模糊扩散度控制，越大越模糊，也是越容易失真。
 */
namespace CinemaDirectorExtern
{
    [CutsceneItem("Effect", "Blur", CutsceneItemGenre.EffectItem)]
    class Blur : PostprocessBase
    {
        //降采样次数
        [Range(0, 6)]
        [Tooltip("[降采样次数]向下采样的次数。此值越大,则采样间隔越大,需要处理的像素点越少,运行速度越快。")]
        [SerializeField]
        public int DownSampleNum = 2;

        //模糊扩散度
        [Range(0.0f, 20.0f)]
        [Tooltip("[模糊扩散度]进行高斯模糊时，相邻像素点的间隔。此值越大相邻像素间隔越远，图像越模糊。但过大的值会导致失真。")]
        [SerializeField]
        public float BlurSpreadSize = 3.0f;

        //迭代次数
        [Range(0, 8)]
        [Tooltip("[迭代次数]此值越大,则模糊操作的迭代次数越多，模糊效果越好，但消耗越大。")]
        [SerializeField]
        public int BlurIterations = 3;

        //负责调用shader。
        public override void Trigger()
        {
            TriggerBase("Cinema/GaussBlur");
        }

        //负责移除后处理效果
        public override void End()
        {
            EndBase();
        }

        //最开始先进行降采样，随后进行迭代的高斯模糊，最后将图像变换到屏幕大小。
        protected override void RenderImageEffect(RenderTexture sourceTexture, RenderTexture destTexture)
        {
            // rtW is 1 / 2^DownSampleNum. With DownSampleNum 2 it is 0.25, so a spread of 3
            // becomes a sample offset of 0.75 in the smaller texture.
            float rtW = 1.0f / ((1.0f * (1 << DownSampleNum)));
            mMaterial.SetFloat("_DownSampleValue", BlurSpreadSize * rtW);
            sourceTexture.filterMode = FilterMode.Bilinear;

            // Shifting right divides by the same power of two; for example, 1920x1080 with
            // DownSampleNum 2 gives 480x270.
            int rtWidth = sourceTexture.width >> DownSampleNum;
            int rtHeight = sourceTexture.height >> DownSampleNum;

            //第一次降采样，将原始大小的图片降采样
            RenderTexture tex0x0 = RenderTexture.GetTemporary(rtWidth, rtHeight, 0, sourceTexture.format);
            tex0x0.filterMode = FilterMode.Bilinear;
            Graphics.Blit(sourceTexture, tex0x0, mMaterial, 0);
            for (int i = 0; i < BlurIterations; i++)
            {
                // Each iteration widens the offset by one more unit; with the numbers above the
                // passes use 0.75, 1.75 and 2.75.
                float iterationOffs = (i * 1.0f);
                mMaterial.SetFloat("_DownSampleValue", BlurSpreadSize * rtW + iterationOffs);

                RenderTexture tex1x1 = RenderTexture.GetTemporary(rtWidth, rtHeight, 0, sourceTexture.format);
                Graphics.Blit(tex0x0, tex1x1, mMaterial, 1);
                // Each temporary texture is released as soon as its successor holds the image, so
                // at most two are held at once. After the loop only tex0x0 is left to free.
                RenderTexture.ReleaseTemporary(tex0x0);
                tex0x0 = tex1x1;

                tex1x1 = RenderTexture.GetTemporary(rtWidth, rtHeight, 0, sourceTexture.format);
                Graphics.Blit(tex0x0, tex1x1, mMaterial, 2);
                RenderTexture.ReleaseTemporary(tex0x0);
                tex0x0 = tex1x1;
            }

            // With BlurIterations 0 the loop is skipped, and only pass 0 has been applied to the
            // image copied here.
            Graphics.Blit(tex0x0, destTexture);
            RenderTexture.ReleaseTemporary(tex0x0);
        }
    }
}
