/*
 * Draws a string as a horizontal row of atlas sprites. Each character is mapped through
 * charSpellDictionary to a sprite name, and UpdateNumText fills mSprites from mShowStr.
 * drawingDimensions sums the sprites into the widget's size and rectangle, and OnFill emits one
 * quad per sprite across that rectangle. SetNumText and SetStrContent set the text, while
 * SetSpriteContent edits the name list directly; each marks the widget changed when it alters the
 * content. mScale multiplies both the rectangle and the per-sprite advance.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("NGUI/UI/NGUI ArrayTexture")]
public class UIArrayTexture : UIWidget
{
    /// <summary>
    /// Character to sprite-name table used by UpdateNumText; characters without an entry produce no
    /// sprite and simply vanish from the row.
    /// </summary>
    static Dictionary<char, string> charSpellDictionary = new Dictionary<char, string>
    {
        {'\0',"F_0"},        {'\x0001',"F_1"},        {'\x0002',"F_2"},        {'\x0003',"F_3"},        {'\x0004',"F_4"},        {'\x0005',"F_5"},        {'\x0006',"F_6"},        {'\x0007',"F_7"},        {'\x0008',"F_8"},        {'\t',"F_9"},        {'\n',"F_C"},          {'\v',"F_OK"},      
        {'\f',"G_0"},       {'\r',"G_1"},       {'\x000e',"G_2"},       {'\x000f',"G_3"},       {'\x0010',"G_4"},       {'\x0011',"G_5"},       {'\x0012',"G_6"},       {'\x0013',"G_7"},       {'\x0014',"G_8"},       {'\x0015',"G_9"},       {'\x0016',"A_0"},       {'\x0017',"A_1"},       {'\x0018',"A_2"},       {'\x0019',"A_3"},       {'\x001a',"A_4"},       {'\x001b',"A_5"},       {'\x001c',"A_6"},       {'\x001d',"A_7"},       {'\x001e',"A_8"},       {'\x001f',"A_9"},   
        {' ',"NO"},         {'!',"D_0"},        {'"',"D_1"},        {'#',"D_2"},        {'$',"D_3"},        {'%',"D_4"},        {'&',"D_5"},        {'\'',"D_6"},        {'(',"D_7"},        {')',"D_8"},        {'*',"D_9"},        {',',"Point_0"},        {'.',"W"},        {'+',"+"},     {'-',"-"},     {'0',"0"},      {'1',"1"},      {'2',"2"},      {'3',"3"},      {'4',"4"},      {'5',"5"},      {'6',"6"},      {'7',"7"},      {'8',"8"},      {'9',"9"},      {':',"Point_2"},        {';',"W_2"},        {'<',"wan"},            {'=',"yi"},            {'A',"_0"},     {'B',"_1"},     {'C',"_2"},     {'D',"_3"},     {'E',"_4"},     {'F',"_5"},     {'G',"_6"},     {'H',"_7"},     {'I',"_8"},     {'J',"_9"},     {'K',"Point_1"},        {'L',"W_1"},        {'Q',"B_0"},     {'R',"B_1"},     {'S',"B_2"},     {'T',"B_3"},     {'U',"B_4"},     {'V',"B_5"},     {'W',"B_6"},     {'X',"B_7"},     {'Y',"B_8"},     {'Z',"B_9" },
        {'_',"di" },  {'`',"ceng" },  {'a',"huifu" },  {'b',"baoji" },  {'c',"mingzhong" },  {'d',"pojia" },  {'e',"qichong" },  {'f',"shanbi" },  {'g',"zhiliao" },  {'h',"weimignzhong" },  {'i',"bingdong" },  {'j',"chihuan" },  {'k',"jiasu" },  {'l',"jinmo"},  {'m',"liuxie"},  {'n',"ranshao"},  {'o',"xuanyun"},        {'q',"C_0" },  {'r',"C_1" },  {'s',"C_2" },  {'t',"C_3" },  {'u',"C_4" },  {'v',"C_5" },  {'w',"C_6" },  {'x',"C_7" },  {'y',"C_8" },  {'z',"C_9" },

    };
    /// <summary>
    /// 用于外部获取特定字符的方式
    /// </summary>
    public struct StrAndChar
    {
        public string _str;
        /// <summary>
        /// A _beginChar of '1' means _str is used unchanged; any other value is the character that
        /// digit 0 is shifted to. A default-constructed struct holds '\0' here, so its digits are
        /// shifted from '\0'.
        /// </summary>
        public char _beginChar;
        public StrAndChar(string str, char beginChar)
        {
            _str = str;
            _beginChar = beginChar;
        }
        public StrAndChar(string str)
        {
            _str = str;
            _beginChar = '1';
        }
    }
    public enum FillDirection
    {
        Horizontal,
        Vertical,
        Radial90,
        Radial180,
        Radial360
    }

    /// <summary>
    /// Selects the OnFill routine and decides whether drawingDimensions scales sprite padding or
    /// subtracts it in raw pixels.
    /// </summary>
    public enum Type
    {
        Simple,
        Sliced,
        Tiled,
        Filled,
    }

    public enum SpriteSetMethod
    {
        Add,
        Delete
    }

    [HideInInspector]
    [SerializeField]
    private UIAtlas mAtlas;

    [HideInInspector]
    [SerializeField]
    private string mShowStr;//当前显示的字符串信息

    [HideInInspector]
    [SerializeField]
    private string mColorStr; //附加的颜色坐标；

    [HideInInspector]
    [SerializeField]
    private Type mType;

    /// <summary>
    /// Multiplier for the final rectangle and for each quad's advance; SetFontScale only accepts
    /// positive values.
    /// </summary>
    [HideInInspector]
    [SerializeField]
    private float mScale = 1.0f;

    /// <summary>
    /// Sprite names drawn left to right in list order; rebuilt by UpdateNumText and edited by
    /// SetSpriteContent.
    /// </summary>
    protected BetterList<string> mSprites = new BetterList<string>(16);

    protected Rect mInnerUV = new Rect();
    protected Rect mOuterUV = new Rect();

    /// <summary>
    /// Without an atlas there is no material, and OnFill draws nothing.
    /// </summary>
    public override Material material
    {
        get { return mAtlas != null ? mAtlas.spriteMaterial : null; }
    }

    public UIAtlas atlas
    {
        get { return mAtlas; }
        set { mAtlas = value; }
    }

    public bool isEmpty
    {
        get { return mSprites == null || mSprites.size == 0; }
    }

    public virtual Type type
    {
        get
        {
            return mType;
        }
        set
        {
            if (mType != value)
            {
                mType = value;
                MarkAsChanged();
            }
        }
    }


    void OnEnable()
    {
        base.OnEnable();
    }

    protected override void OnFinish()
    {
        base.OnFinish();
    }

    /// <summary>
    /// 设置字符的缩放
    /// </summary>
    /// <param name="scale"></param>
    public void SetFontScale(float scale)
    {
        // A zero or negative scale, or a repeat of the current one, is ignored, so no rebuild is
        // triggered.
        if (scale > 0 && scale != mScale)
        {
            mScale = scale;
            MarkAsChanged();
        }
    }
    /// <summary>
    /// 设置数字信息
    /// </summary>
    /// <param name="sn"></param>
    public void SetNumText(int sn)
    {
        // A new number clears the colour string, rebuilds mSprites through UpdateNumText and
        // marks the widget changed.
        string str = sn.ToString();
        // string.Compare treats a null current string as different, so the first call always
        // applies, while repeating the same number does nothing.
        if (string.Compare(mShowStr, str) != 0)
        {
            mShowStr = str;
            mColorStr = string.Empty;
            UpdateNumText();
            MarkAsChanged();
        }
    }

    /// <summary>
    /// 获取对应的字符（用于尖括号那一类）
    /// </summary>
    /// <param name="str"></param>
    /// <param name="firstChar"></param>
    /// <returns></returns>
    private string GetStr(string str,char firstChar)
    {
        string rtn = string.Empty;

        for (int i = 0;i < str.Length; i++)
        {
            // Replaces each digit with firstChar plus its value; with firstChar 'A', "12" becomes
            // "BC". Non-digit characters are shifted by their distance from '0' too, so '-'
            // becomes firstChar minus 3.
            rtn += ((char)(firstChar + (str[i] - '0')));
        }

        return rtn;
    }

    /// <summary>
    /// 设置表示字符内容
    /// </summary>
    /// <param name="str"></param>
    public void SetStrContent(Color setColor,params StrAndChar[] paires)
    {
        string strShowParse = string.Empty;

        // Pairs are appended in order, each either unchanged or digit-shifted according to its
        // _beginChar, and the joined string is applied in one update. An empty argument list sets
        // empty text, which leaves mSprites as it was because UpdateNumText skips empty text.
        for (int i = 0, iMax = paires.Length; i < iMax; i++)
        {
            if (paires[i]._beginChar == '1')
            {
                strShowParse += paires[i]._str;
            }
            else
            {
                strShowParse += GetStr(paires[i]._str, paires[i]._beginChar);
            }
        }

        SetStrContent(strShowParse, setColor);
    }

    /// <summary>
    /// 设置字符信息
    /// </summary>
    /// <param name="str"></param>
    /// <param name="setColor"></param>
    public void SetStrContent(string str, Color setColor,char firstChar = '1')
    {
        if (firstChar == '1')
        {
            // Overload resolution picks the private two-parameter version here, because an exact
            // match beats one that fills an optional parameter, so this call does not recurse.
            SetStrContent(str, setColor);
        }
        else
        {
            SetStrContent(GetStr(str, firstChar),setColor);
        }
        
    }

    private void SetStrContent(string str, Color setColor)
    {
        // Unlike SetNumText, this always rebuilds, even for unchanged text, and leaves mColorStr
        // as it is.
        mShowStr = str;
        this.color = setColor;

        UpdateNumText();

        MarkAsChanged();
    }

    /// <summary>
    /// 设置图片的Sprite的内容
    /// </summary>
    /// <param name="spriteNames"></param>
    /// <param name="setMethod"></param>
    /// <param name="canRepeat"></param>
    public void SetSpriteContent(List<string> spriteNames, SpriteSetMethod setMethod, bool canRepeat = false)
    {
        // Names are trimmed and empty ones skipped before each is applied individually, so every
        // applied name marks the widget changed.
        if (spriteNames != null)
        {
            for (int i = 0; i < spriteNames.Count; i++)
            {
                string curName = spriteNames[i];
                if (!string.IsNullOrEmpty(curName))
                {
                    SetSpriteContent(curName.Trim(), setMethod, canRepeat);
                }
            }
        }
    }

    /// <summary>
    /// 设置指定Sprite内容
    /// </summary>
    /// <param name="curName"></param>
    /// <param name="setMethod"></param>
    /// <param name="canRepeat"></param>
    public void SetSpriteContent(string curName, SpriteSetMethod setMethod, bool canRepeat = false)
    {
        if (!string.IsNullOrEmpty(curName))
        {
            if (setMethod == SpriteSetMethod.Add)
            {
                // With canRepeat false, adding a name already present changes nothing but still
                // marks the widget changed.
                if (canRepeat)
                {
                    mSprites.Add(curName);
                }
                else
                {
                    if (!mSprites.Contains(curName))
                    {
                        mSprites.Add(curName);
                    }
                }
            }

            if (setMethod == SpriteSetMethod.Delete)
            {
                // With canRepeat true, removal goes through BetterList.Remove.
                if (canRepeat)
                {
                    mSprites.Remove(curName);
                }
                else
                {
                    //为防止改写原版的betterList，采取另外的删法
                    int indexLast = 0;
                    // Each match is overwritten by the last entry and the last entry is dropped,
                    // which does not keep order; scanning backwards means the moved entry has
                    // already been checked. Deleting "a" from [a,b,a,c] gives [a,b,c] at i 2, then
                    // [c,b] at i 0.
                    for (int i = mSprites.size - 1; i >= 0; i--)
                    {
                        if (mSprites[i] == curName)
                        {
                            indexLast =  mSprites.size - 1;
                            //替换
                            if (i != indexLast)
                            {
                                mSprites[i] = mSprites[indexLast];
                            }
                            mSprites.RemoveAt(indexLast);
                        }
                    }
                }
            }

            // Reached for any non-empty name, whether or not the list actually changed.
            MarkAsChanged();
        }
    }

    /// <summary>
    /// 刷新显示
    /// </summary>
    public void UpdateNumText()
    {
        // Without text, an atlas or any atlas sprites the list is left untouched, so the previous
        // row keeps being drawn. Names are not checked against the atlas here; drawingDimensions
        // and SimpleFill stop at the first one the atlas lacks.
        if (!string.IsNullOrEmpty(mShowStr) && mAtlas != null && mAtlas.spriteList.Count != 0)
        {
            //先置空
            mSprites.Clear();
            //对字符串进行遍历，拿到字典里的对应图片
            string str = string.Empty;
            for (int i = 0, iMax = mShowStr.Length; i < iMax;i ++ )
            {
                char curStrChar = mShowStr[i];
                // Characters missing from the table are skipped with no placeholder, so "1?2"
                // yields two sprites.
                if (charSpellDictionary.TryGetValue(curStrChar,out str))
                {
                    mSprites.Add(str);
                }
            }
        }
    }

    /// <summary>
    /// 设置中心锚点
    /// </summary>
    /// <param name="pivot"></param>
    public void SetPrivot(Pivot pivot)
    {
        this.pivot = pivot;
    }

    /// <summary>
    /// 针对每个Sprite进行规格计算
    /// </summary>
    public override Vector4 drawingDimensions
    {
        get
        {
            // The first pass makes the row as wide as the sum of sprite widths and as tall as the
            // tallest, stopping at the first name the atlas lacks. The result is also written into
            // mWidth and mHeight, truncated to int, so every read of this property updates the
            // widget size.
            float width = 0;
            float height = 0;
            //add
            for (int i = 0, imax = mSprites.size; i < imax; i ++)
            {
                UISpriteData curSpriteData = mAtlas.GetSprite(mSprites[i]);
                if (curSpriteData == null) break;

                width += curSpriteData.width;
                height = height > curSpriteData.height ? height : curSpriteData.height;
            }

            mWidth = (int)width;
            mHeight = (int)height;

            // The rectangle is first placed by the pivot: with width 60, height 20 and a centre
            // pivot (0.5,0.5), x runs from -30 to 30 and y from -10 to 10.
            Vector2 offsetByPivot = pivotOffset;

            float cacluteL = -offsetByPivot.x * mWidth;
            float cacluteT = -offsetByPivot.y * mHeight;
            float cacluteR = cacluteL + mWidth;
            float cacluteD = cacluteT + mHeight;

            //加边
            for (int i = 0, imax = mSprites.size; i < imax; ++i)
            {
                // The second pass trims padding: every sprite pulls the left and right edges in,
                // and only the first sprite also trims bottom and top. Unlike the first pass, it
                // skips missing sprites instead of stopping.
                UISpriteData curSpriteData = mAtlas.GetSprite(mSprites[i]);
                if (curSpriteData != null)
                {
                    int left = curSpriteData.paddingLeft;
                    int bottom = curSpriteData.paddingBottom;
                    int right = curSpriteData.paddingRight;
                    int top = curSpriteData.paddingTop;
                    int horizontal = curSpriteData.width + left + right;
                    int vertical = curSpriteData.height + bottom + top;

                    // An odd padded total adds one pixel of padding on the right or top side.
                    if ((horizontal & 1) != 0) ++right;
                    if ((vertical & 1) != 0) ++top;

                    // For Simple and Filled types the padding is scaled by the ratio of content to
                    // padded size, while Sliced and Tiled subtract raw padding pixels; scaleH uses
                    // the row height mHeight, not the sprite's own height.
                    float scaleW = 1f / horizontal * curSpriteData.width;
                    float scaleH = 1f / vertical * mHeight;

                    if (i == 0)
                    {
                        if (mType != Type.Sliced && mType != Type.Tiled)
                        {
                            cacluteL += left * scaleW;
                            cacluteR -= right * scaleW;
                            cacluteT += bottom * scaleH;
                            cacluteD -= top * scaleH;
                        }
                        else
                        {
                            cacluteL += left;
                            cacluteR -= right;
                            cacluteT += bottom;
                            cacluteD -= top;
                        }
                    }
                    else
                    {
                        if (mType != Type.Sliced && mType != Type.Tiled)
                        {
                            cacluteL += left * scaleW;
                            cacluteR -= right * scaleW;
                        }
                        else
                        {
                            cacluteL += left;
                            cacluteR -= right;
                        }
                    }
                }
            }

            // A draw region of (0,0,1,1) keeps the trimmed edges as they are; other values
            // interpolate between them.
            Vector4 region = new Vector4(
                                            mDrawRegion.x == 0f ? cacluteL : Mathf.Lerp(cacluteL, cacluteR, mDrawRegion.x),
                                            mDrawRegion.y == 0f ? cacluteT : Mathf.Lerp(cacluteT, cacluteD, mDrawRegion.y),
                                            mDrawRegion.z == 1f ? cacluteR : Mathf.Lerp(cacluteL, cacluteR, mDrawRegion.z),
                                            mDrawRegion.w == 1f ? cacluteD : Mathf.Lerp(cacluteT, cacluteD, mDrawRegion.w)
                                        );
            float fCurWidth = mWidth;
            float fCurHeight = mHeight;
            // Re-centres to the exact row size, so padding only moves the rectangle, never resizes
            // it. After trimming x from -30..30 to -28..30 the centre is 1, so x becomes round(1 -
            // 30) = -29 through 31.
            if (region.z - region.x != fCurWidth)
            {
                float x_new = (region.x + region.z) * 0.5f;
                region.x = Mathf.Round(x_new - fCurWidth * 0.5f);
                region.z = region.x + fCurWidth;
            }

            if (region.w - region.y != fCurHeight)
            {
                float y_new = (region.y + region.w) * 0.5f;

                region.y = Mathf.Round(y_new - fCurHeight * 0.5f);
                region.w = region.y + fCurHeight;
            }

            // Scaling multiplies every coordinate, so the row grows or shrinks about the local
            // origin.
            region *= mScale;

            return region;
        }
    }

    public bool isValid { get { return mAtlas != null; } }

    public override void MakePixelPerfect()
    {
        // Without an atlas the base pixel-perfect adjustment is skipped.
        if (!isValid) return;
        base.MakePixelPerfect();
    }


    /// <summary>
    /// 对数据（verts,uvs,cols）进行添加，数据是针对所有sprites进行操作
    /// </summary>
    /// <param name="verts"></param>
    /// <param name="uvs"></param>
    /// <param name="cols"></param>
    public override void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
    {
        // No atlas means no geometry at all.
        if (mAtlas == null) return;
        switch (type)
        {
            case Type.Simple:
                SimpleFill(verts, uvs, cols);
                break;
            case Type.Sliced:
                SlicedFill(verts, uvs, cols);
                break;
            case Type.Filled:
                FilledFill(verts, uvs, cols);
                break;
            case Type.Tiled:
                TiledFill(verts, uvs, cols);
                break;
        }
    }

    /// <summary>
    /// 进行简单的数据添加
    /// </summary>
    /// <param name="verts"></param>
    /// <param name="uvs"></param>
    /// <param name="cols"></param>
    protected void SimpleFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
    {
        // A main texture is needed for the UV conversion, and at least one sprite name for any
        // quad.
        if (mainTexture == null) return;
        if (mSprites.size == 0) return;
        
        Texture tex = mainTexture;
        float deltaX = 0;
        // Reading drawingDimensions here also refreshes mWidth and mHeight.
        Vector4 temp = drawingDimensions;
        
        // Quads are laid left to right from the rectangle's left edge, each advancing by its
        // sprite's width times mScale, and all share the rectangle's bottom and top. Since the
        // rectangle's width is the sum of those widths, the quads fill it exactly when every
        // sprite is found.
        for (int i = 0, imax = mSprites.size; i < imax; ++i)
        {
            UISpriteData curSpriteData = mAtlas.GetSprite(mSprites[i]);
            // A sprite missing from the atlas ends the fill, keeping the quads already added.
            if (curSpriteData == null) return;

            mOuterUV.Set(curSpriteData.x, curSpriteData.y, curSpriteData.width, curSpriteData.height);
            mInnerUV.Set(curSpriteData.x + curSpriteData.borderLeft, curSpriteData.y + curSpriteData.borderTop,
                                curSpriteData.width - curSpriteData.borderLeft - curSpriteData.borderRight,
                                curSpriteData.height - curSpriteData.borderBottom - curSpriteData.borderTop);

            // Converts atlas pixel rectangles into 0-to-1 coordinates of the atlas texture.
            mOuterUV = NGUIMath.ConvertToTexCoords(mOuterUV, tex.width, tex.height);
            mInnerUV = NGUIMath.ConvertToTexCoords(mInnerUV, tex.width, tex.height);

            Vector2 uv0 = new Vector2(mOuterUV.xMin, mOuterUV.yMin);
            Vector2 uv2 = new Vector2(mOuterUV.xMax, mOuterUV.yMax);
            //add:4个顶点信息（未考虑偏移）：x,y  x+width,y x+width, y+height x, y+height
            verts.Add(new Vector3(temp.x + deltaX, temp.y));
            verts.Add(new Vector3(temp.x + deltaX, temp.w));
            deltaX += curSpriteData.width*mScale;
            verts.Add(new Vector3(temp.x + deltaX, temp.w));
            verts.Add(new Vector3(temp.x + deltaX, temp.y));
            //add: uv坐标 4个
            uvs.Add(uv0);
            uvs.Add(new Vector2(uv0.x,uv2.y));
            uvs.Add(uv2);
            uvs.Add(new Vector2(uv2.x, uv0.y));
            //add: 颜色信息
            cols.Add(color);
            cols.Add(color);
            cols.Add(color);
            cols.Add(color);
        }
    }

    /// <summary>
    /// sliced类型的数据添加
    /// </summary>
    /// <param name="verts"></param>
    /// <param name="uvs"></param>
    /// <param name="cols"></param>
    protected void SlicedFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
    {

    }

    /// <summary>
    /// Tiled的类型的数据填充
    /// </summary>
    /// <param name="verts"></param>
    /// <param name="uvs"></param>
    /// <param name="cols"></param>
    protected void TiledFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
    {

    }

    /// <summary>
    /// Filled的类型的数据填充
    /// </summary>
    /// <param name="verts"></param>
    /// <param name="uvs"></param>
    /// <param name="cols"></param>
    protected void FilledFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
    {

    }
}
