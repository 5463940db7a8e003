/*
 * Drives frame-by-frame sprite animation for the UISprites active in the scene, using the sprite
 * names of one atlas, in atlas order, as the frame list. Awake derives the frame interval from
 * m_FPS and calls RebuildSpriteList, which loads the atlas from resoucePath when none is set,
 * copies its sprite names and wraps each active UISprite in an EntrySprite. EnabledSpriteAnimation
 * and UnableSpriteAnimation switch entries on and off by sprite object name. Update advances each
 * enabled entry through its slice of the name list, but only while the application is playing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("NGUI/UI/Sprite Animation Fast"), RequireComponent(typeof(UISprite)), ExecuteInEditMode]
public class UISpriteAnimationGens : MonoBehaviour
{
    private UIAtlas m_atlas;
    private string m_configPath;
    [HideInInspector, SerializeField]
    private int mFPS = 0x1e;
    [HideInInspector, SerializeField]
    private string mPrefix = "";
    [HideInInspector, SerializeField]
    private bool mLoop = true;
    private string m_resoucePath = "UI/Atlas/Test_01/Test_01";
    private int m_FPS = 10;
    /// <summary>
    /// Seconds per frame, set in Awake from m_FPS; the default of 10 fps gives 0.1.
    /// </summary>
    private float m_Frequency;
    /// <summary>
    /// One entry per UISprite found by RebuildSpriteList; m_vecSpriteNames holds the atlas frame
    /// names in atlas order.
    /// </summary>
    private List<EntrySprite> m_vecSprites = new List<EntrySprite>();
    private List<string> m_vecSpriteNames = new List<string>();
    private static UISpriteAnimationGens _instance;

    private void Awake()
    {
        if (this.m_FPS != 0)
        {
            this.m_Frequency = 1f / ((float) this.m_FPS);
        }
        this.RebuildSpriteList();
    }

    /// <summary>
    /// Adds the component to the main camera's GameObject the first time it is asked for, and needs
    /// Camera.main to exist at that moment.
    /// </summary>
    public static UISpriteAnimationGens GetInstance()
    {
        if (_instance == null)
        {
            _instance = Camera.main.gameObject.AddComponent<UISpriteAnimationGens>();
        }
        return _instance;
    }

    /// <summary>
    /// Configures every entry whose UISprite object name equals name to play the frames beginIndex
    /// to beginIndex+lenght-1 of the name list, starting at the first, and gives the sprite this
    /// component's atlas if it has none. Returns false at the first entry with no sprite, leaving
    /// the entries after it unchanged.
    /// </summary>
    public bool EnabledSpriteAnimation(string name, int beginIndex, int lenght, bool isLoop, float delay)
    {
        for (int i = 0; i < this.m_vecSprites.Count; i++)
        {
            EntrySprite sprite = this.m_vecSprites[i];
            if ((sprite == null) || (sprite.m_sprite == null))
            {
                return false;
            }
            if (string.Compare(sprite.m_sprite.name, name) == 0)
            {
                sprite.m_sprite.enabled = true;
                sprite.m_beginIndex = beginIndex;
                sprite.m_lengthIndex = lenght;
                sprite.m_currentIndex = 0;
                sprite.m_isLoop = isLoop;
                sprite.m_delayTime = delay;
                sprite.m_active = true;
                sprite.m_beginTime = Time.time;
                if (sprite.m_sprite.atlas == null)
                {
                    sprite.m_sprite.atlas = this.m_atlas;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Stops every matching entry; the entry keeps its sprite, so it can be started again.
    /// </summary>
    public bool UnableSpriteAnimation(string name)
    {
        for (int i = 0; i < this.m_vecSprites.Count; i++)
        {
            EntrySprite sprite = this.m_vecSprites[i];
            if ((sprite == null) || (sprite.m_sprite == null))
            {
                return false;
            }
            if (string.Compare(sprite.m_sprite.name, name) == 0)
            {
                // The UISprite keeps its last frame and stays enabled; only the entry is stopped.
                sprite.m_active = false;
            }
        }
        return true;
    }

    /// <summary>
    /// Needs both configPath and an atlas; loads the TextAsset at configPath from Resources and
    /// passes it to UIJson.LoadSpriteData to fill the atlas. Returns false when either is missing
    /// or the asset is not found.
    /// </summary>
    private bool ParseJsonToAtlas()
    {
        if (string.IsNullOrEmpty(this.m_configPath) || (this.m_atlas == null))
        {
            return false;
        }
        TextAsset asset = (TextAsset) Resources.Load(this.m_configPath);
        if (asset == null)
        {
            return false;
        }
        UIJson.LoadSpriteData(this.m_atlas, asset);
        return true;
    }

    /// <summary>
    /// The atlas is loaded only when none is set, so an atlas assigned earlier takes priority over
    /// resoucePath.
    /// </summary>
    private void RebuildSpriteList()
    {
        if (this.m_atlas == null)
        {
            this.m_atlas = AssetsUtils.ResourcesLoad(this.resoucePath, typeof(UIAtlas), null) as UIAtlas;
        }
        if (this.m_atlas != null)
        {
            this.m_vecSpriteNames.Clear();
            List<UISpriteData> spriteList = this.m_atlas.spriteList;
            for (int i = 0; i < spriteList.Count; i++)
            {
                UISpriteData spriteData = spriteList[i];
                this.m_vecSpriteNames.Add(spriteData.name);
            }
        }
        // Old entries are reset with Dispose before the list is replaced, so any running animation
        // stops here.
        for (int n = 0; n < this.m_vecSprites.Count; n++)
        {
            EntrySprite sprite = this.m_vecSprites[n];
            if (sprite != null)
            {
                sprite.Dispose();
            }
        }
        this.m_vecSprites.Clear();
        // Only UISprites active at this moment are picked up; sprites created later get no entry
        // until the list is rebuilt.
        UISprite[] sprites = NGUITools.FindActive<UISprite>();
        for (int j = 0; j < sprites.Length; j++)
        {
            EntrySprite item = new EntrySprite();
            if (item != null)
            {
                item.m_sprite = sprites[j];
                this.m_vecSprites.Add(item);
            }
        }
    }

    private void Update()
    {
        for (int i = 0; i < this.m_vecSprites.Count; i++)
        {
            EntrySprite sprite = this.m_vecSprites[i];
            // An entry runs only if it is active, has at least one frame, its slice lies inside
            // the name list, FPS is positive and the game is playing. With 8 names, begin 5 and
            // length 4 it is skipped, because 5+4-1 = 8 is not below 8.
            if (((((sprite != null) && sprite.m_active) && ((sprite.m_beginIndex < this.m_vecSpriteNames.Count) && (sprite.m_beginIndex >= 0))) && (((sprite.m_beginIndex + sprite.m_lengthIndex) - 1) < this.m_vecSpriteNames.Count)) && (((sprite.m_lengthIndex > 0) && (this.m_FPS > 0)) && Application.isPlaying))
            {
                // Time builds up per entry; once it passes one interval, one interval is taken off
                // and the entry moves one frame, so an entry moves at most one frame per Update.
                sprite.m_lastTime += RealTime.deltaTime;
                if (this.m_Frequency < sprite.m_lastTime)
                {
                    sprite.m_lastTime = (this.m_Frequency <= 0f) ? 0f : (sprite.m_lastTime - this.m_Frequency);
                    int nextIndex = sprite.m_currentIndex + 1;
                    sprite.m_currentIndex = nextIndex;
                    // Past the last frame, looping entries go back to frame 0 and others step back
                    // to hold the last frame. With begin 3 and length 4, the names shown are 3, 4,
                    // 5, 6; the next step shows 3 again when looping, or stays on 6 otherwise.
                    if (nextIndex >= sprite.m_lengthIndex)
                    {
                        if (sprite.m_isLoop)
                        {
                            sprite.m_currentIndex = 0;
                        }
                        else
                        {
                            sprite.m_currentIndex--;
                        }
                    }
                    int index = sprite.m_currentIndex + sprite.m_beginIndex;
                    if ((index >= 0) && (index < this.m_vecSpriteNames.Count))
                    {
                        sprite.m_sprite.spriteName = this.m_vecSpriteNames[index];
                        // Resizes the widget to the native size of the new frame.
                        sprite.m_sprite.MakePixelPerfect();
                    }
                }
            }
        }
    }

    public string resoucePath
    {
        set
        {
            this.m_resoucePath = value;
        }
        get
        {
            return this.m_resoucePath;
        }
    }

    public UIAtlas atlas
    {
        set
        {
            this.m_atlas = value;
        }
        get
        {
            return this.m_atlas;
        }
    }

    public string configPath
    {
        set
        {
            this.m_configPath = value;
        }
        get
        {
            return this.m_configPath;
        }
    }

    public int FPS
    {
        set
        {
            this.m_FPS = value;
        }
        get
        {
            return this.m_FPS;
        }
    }

    public class EntrySprite
    {
        public bool m_isLoop = true;
        public int m_beginIndex = 0;
        public int m_lengthIndex = 0;
        public int m_currentIndex = 0;
        public float m_beginTime = 0f;
        public float m_lastTime = 0f;
        public bool m_active = false;
        public float m_delayTime = 0f;
        public UISprite m_sprite;

        /// <summary>
        /// Copies every field; the UISprite reference is shared, not duplicated.
        /// </summary>
        public UISpriteAnimationGens.EntrySprite Clone()
        {
            UISpriteAnimationGens.EntrySprite sprite = new UISpriteAnimationGens.EntrySprite {
                m_isLoop = this.m_isLoop,
                m_beginIndex = this.m_beginIndex,
                m_lengthIndex = this.m_lengthIndex,
                m_currentIndex = this.m_currentIndex,
                m_beginTime = this.m_beginTime,
                m_lastTime = this.m_lastTime,
                m_active = this.m_active,
                m_delayTime = this.m_delayTime
            };
            if (this.m_sprite != null)
            {
                sprite.m_sprite = this.m_sprite;
            }
            return sprite;
        }

        /// <summary>
        /// Returns the entry to inactive defaults and drops its sprite reference; RebuildSpriteList
        /// calls this before clearing the list.
        /// </summary>
        public void Dispose()
        {
            this.m_isLoop = false;
            this.m_beginIndex = 0;
            this.m_lengthIndex = 0;
            this.m_currentIndex = 0;
            this.m_beginTime = 0f;
            this.m_lastTime = 0f;
            this.m_active = false;
            this.m_delayTime = 0f;
            this.m_sprite = null;
        }
    }
}
