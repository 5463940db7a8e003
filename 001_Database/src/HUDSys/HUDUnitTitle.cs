/*
 * Title plate with an optional text label (child "string") and icon (child "pic") placed side by
 * side. SetString and SetSprite store their value and, when it is non-empty, call ResetSize.
 * ResetSize sizes the root widget to fit both parts, positions them, and asks the owning
 * HUDUnitRoot to recompose. The plate starts hidden, and only SetString with text activates it.
 */
using UnityEngine;

namespace HUDSys
{
    /// <summary>
    /// 玩家称号（叫什么名字呢）
    /// </summary>
    internal class HUDUnitTitle : HUDUnit
    {
        /// <summary>
        /// Last values passed to the setters; ResetSize reads them to decide which parts are
        /// present.
        /// </summary>
        string mTitleName;
        Color mTitleColor;
        string mSpriteName;

        UISprite mSprite;
        UILabel mLabel;
        UIWidget mUnitRoot;
        HUDUnitRoot mUnitObjectRoot;
        public HUDUnitTitle(HUDUnitScheme scheme, HUDUnitRoot mRoot)
            : base(eHUDUnit.Title, scheme)
        {
            mUnitObjectRoot = mRoot;
            mHUDUnitObj.SetActive(false);
            mUnitRoot = mHUDUnitObj.GetComponent<UIWidget>();
            mSprite = mHUDUnitObj.transform.FindChild("pic").gameObject.GetComponent<UISprite>();
            mLabel = mHUDUnitObj.transform.FindChild("string").gameObject.GetComponent<UILabel>();
            mTitleName = "";
            mTitleColor = Color.white;
            mSpriteName = "";
        }

        public override bool SetString(string var, Color color)
        {
            // The value is stored before the empty check, so a cleared title is treated as absent
            // the next time ResetSize runs.
            mTitleName = var;
            mTitleColor = color;
            if (string.IsNullOrEmpty(var))
            {
                // An empty title hides the whole plate even when an icon is set, then recomposes
                // the parent so siblings close the gap.
                mHUDUnitObj.SetActive(false);
                mLabel.gameObject.SetActive(false);
                mUnitObjectRoot.Composing();
                return false;
            }
            mHUDUnitObj.SetActive(true);
            mLabel.gameObject.SetActive(true);
            mLabel.text = var;
            mLabel.color = color;
            mLabel.MakePixelPerfect();
            ResetSize();
            return true;
        }

        public override bool SetSprite(string spriteName)
        {
            mSpriteName = spriteName;
            // An empty sprite name hides only the icon; the plate's widget size is left as last
            // computed.
            if (string.IsNullOrEmpty(spriteName))
            {
                mSprite.gameObject.SetActive(false);
                mUnitObjectRoot.Composing();
                return false;
            }
            mSprite.gameObject.SetActive(true);
            mSprite.spriteName = spriteName;
            mSprite.MakePixelPerfect();
            ResetSize();
            return true;
        }






        /// <summary>
        /// The width is the sum of the present parts and the height is the tallest one. A 80x20
        /// label with a 30x30 icon gives 110x30, the label at (55, 15) and the icon at (-55, 15). A
        /// label alone gives 80x20 with the label at (40, 10), and an icon alone puts it at (-15,
        /// 15).
        /// </summary>
        private void ResetSize()
        {
            float totalWidth = 0;
            float height = 0;
            Vector3 pos = Vector3.zero;
            bool label = false;
            bool sprite = false;
            label = !string.IsNullOrEmpty(mTitleName);
            sprite = !string.IsNullOrEmpty(mSpriteName);


            if (label)
            {
                totalWidth += mLabel.width;
                height = mLabel.height;
            }
            if (sprite)
            {
                totalWidth += mSprite.width;
                height = height > mSprite.height ? height : mSprite.height;
            }

            // Truncates to whole widget units, since UIWidget sizes are ints.
            mUnitRoot.width = (int)totalWidth;
            mUnitRoot.height = (int)height;

            if (sprite == false && label == true)
                mLabel.transform.localPosition = new Vector3(totalWidth / 2, height / 2);
            if (sprite == true && label == true)
            {
                mLabel.transform.localPosition = new Vector3(totalWidth / 2, height / 2);
                mSprite.transform.localPosition = new Vector3(-totalWidth / 2, height / 2);
            }

            if (sprite == true && label == false)
                mSprite.transform.localPosition = new Vector3(-mSprite.width / 2, height / 2);
            // Runs after every resize so the root layout picks up the new title size.
            mUnitObjectRoot.Composing();
        }
    }
}
