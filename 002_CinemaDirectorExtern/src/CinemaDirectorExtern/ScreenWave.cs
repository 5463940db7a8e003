/*
 * A ripple effect whose strength rises linearly from 0 to mMaxIntensityFactor at the action's
 * midpoint and falls back afterwards. Trigger creates the material and resets the ramp state. Each
 * UpdateTime pushes the current values to the shader and then advances them.
 */
using UnityEngine;
using CinemaDirector;

/*
 * 屏幕波纹效果，基于震波效果。屏幕波纹效果在cinemaDirector中只在摄像机画面出现时出现。
 */
namespace CinemaDirectorExtern
{
    [CutsceneItem("Effect", "ScreenWave", CutsceneItemGenre.EffectItem)]
    public class ScreenWave : PostprocessBase
    {

        const string mShaderName = "Cinema/ScreenWave";

        //波纹效果强度
        private float mIntensityFactor;

        //光线减弱因数
        private float mTimeFactor;

        //波纹过渡因数
        private float mGraduation;

        //事件时长的一半
        private float mHalfDuration;

        //最大波强度因数,即一半的时候达到最大波强度
        private float mMaxIntensityFactor = 0.08f;

        //波强度应该更新方向,true代表增强，false代表减弱
        private bool mIsNeedForward = true;

        public override void Trigger()
        {
            TriggerBase(mShaderName);
            // mGraduation is the change in intensity per second. With Duration 2 it is 2 * 0.08 /
            // 2 = 0.08, so the 0.08 peak is reached after 1 second.
            mGraduation = 2 * mMaxIntensityFactor / Duration;
            mHalfDuration = Duration * 0.5f;
            mIsNeedForward = true;
            mIntensityFactor = 0f;
            mTimeFactor = 0f;
        }

        public override void End()
        {
            EndBase();
        }

        public override void UpdateTime(float time, float deltaTime)
        {
            base.UpdateTime(time, deltaTime);

            if (time >= mHalfDuration)
            {
                mIsNeedForward = false;
            }

            //设置波的参数，同震波效果一样
            mMaterial.SetFloat("_timeFactor", mTimeFactor);
            mMaterial.SetFloat("_intensityFactor", mIntensityFactor);
            mTimeFactor -= 0.3f;
            float scaleOffset = deltaTime * mGraduation;
            mIntensityFactor += (mIsNeedForward ? scaleOffset : -scaleOffset);
            // Clamping stops the intensity going below 0 on the way down.
            mIntensityFactor = Mathf.Clamp01(mIntensityFactor);
        }
    }
}
