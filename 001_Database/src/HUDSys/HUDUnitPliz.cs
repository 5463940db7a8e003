/*
 * Plays a short sprite-frame animation from a list of sprite names. The object starts inactive and
 * is shown only when a non-empty list arrives.
 */
using System.Collections.Generic;
using UnityEngine;

namespace HUDSys
{
    /// <summary>
    /// 角色实施技能时会出现的黑色振动区域（闭月，寒月，乾坤）
    /// </summary>
    internal class HUDUnitPliz : HUDUnit
    {
        private UISpriteAnimation mSpriteAnimation;
        public HUDUnitPliz(HUDUnitScheme scheme)
            : base(eHUDUnit.Pliz, scheme)
        {
            mHUDUnitObj.SetActive(false);
            mSpriteAnimation = mHUDUnitObj.GetComponent<UISpriteAnimation>();
        }

        public override bool SetSprites(List<string> spritesName)
        {
            if (mSpriteAnimation == null)
                return false;
            // A null list stops and hides the animation and reports success; an empty list does
            // the same but returns false.
            if (spritesName == null)
            {
                mSpriteAnimation.Pause();
                mSpriteAnimation.gameObject.SetActive(false);
                return true;
            }
            if (spritesName.Count == 0)
            {
                mSpriteAnimation.Pause();
                mSpriteAnimation.gameObject.SetActive(false);
                return false;
            }
            mSpriteAnimation.gameObject.SetActive(true);
            mSpriteAnimation.SetSprites(spritesName);
            // Frames per second equals the frame count, so the sequence takes about one second: 12
            // frames play at 12 fps.
            mSpriteAnimation.framesPerSecond = spritesName.Count;
            mSpriteAnimation.loop = 1;
            mSpriteAnimation.Play();
            return true;
        }
    }
}
