/*
 * Plays the clip named "weapon_anim" whenever the object is enabled, using the object's own
 * Animation component, which is looked up once and cached.
 */
using UnityEngine;

public class WeaponAniTool : MonoBehaviour {

    private Animation mAnimation;
    public Animation cachedAnimation
    {
        get
        {
            if (mAnimation == null)
            {
                mAnimation = GetComponent<Animation>();
            }
            return mAnimation;
        }
    }

    void OnEnable()
    {
        if (cachedAnimation != null) {
            cachedAnimation.Play("weapon_anim");
        }
    }
}
