/*
 * Common base for the screen effects. TriggerBase hooks RenderImage into every shot camera and
 * builds a material from the named shader, and EndBase unhooks it. RenderImage either passes the
 * frame through or calls the subclass's RenderImageEffect. Subclasses call TriggerBase and EndBase
 * from their own Trigger and End.
 */
using UnityEngine;
using CinemaDirector;

//PostProcessBase是其他效果的shader处理效果的基类,方便统一调用shader内容。
namespace CinemaDirectorExtern
{
    public class PostprocessBase : CinemaGlobalAction
    {
        //使用到的shader
        protected Shader mShader;

        //生成的材质
        protected Material mMaterial;

        //是否被触发
        protected bool mIsTrigger;

        protected ShotTrack mShotTrack;

        public override void Trigger()
        {
        }

        public override void End()
        {
        }

        //向镜头摄像机注册RenderImage，
        //之后渲染时会进一步调用RenderImageEffect方法。
        protected void TriggerBase(string shaderName)
        {
            ImageEffectContainer.AddImageEffectContainer(this.Cutscene, RenderImage);
            mIsTrigger = true;
            mShader = Shader.Find(shaderName);
            mMaterial = new Material(mShader);
            // HideAndDontSave keeps the runtime material out of the hierarchy and out of saved
            // scenes.
            mMaterial.hideFlags = HideFlags.HideAndDontSave;
        }

        protected void EndBase()
        {
            ImageEffectContainer.RemoveImageEffectContainer(this.Cutscene, RenderImage);
            mIsTrigger = false;
        }

        public void RenderImage(RenderTexture source, RenderTexture destination)
        {
            // While the effect is not triggered, the callback copies the frame unchanged, so a
            // registered effect that has ended does not alter the picture.
            if (!mIsTrigger)
            {
                Graphics.Blit(source, destination);
            }
            else
            {
                RenderImageEffect(source, destination);
            }
        }

        /// <summary>
        /// The default effect is a single blit through mMaterial; Blur and SimpleDof replace it
        /// with multi-pass versions.
        /// </summary>
        protected virtual void RenderImageEffect(RenderTexture source, RenderTexture destination)
        {
            Graphics.Blit(source, destination, mMaterial);
        }
    }
}
