/*
 * Fits the game into a centered 16:9 area of the screen, letterboxing taller screens and
 * pillarboxing wider ones. InitScreenInfo computes a normalized camera rect, the pixel size of
 * that area and its pixel bounds, then raises OnScreenChanged. Every getter and SetCameraRect
 * recomputes lazily when hasInit reports that the screen no longer matches the stored aspect and
 * size, so a resize is noticed only when one of them is next called.
 */
using UnityEngine;
/// <summary>
/// 计算运行的屏幕分辨率
/// </summary>
public class ScreenTool
{
    const float m_normalAspect = 16.0f/ 9.0f;
    private static float m_runtimeAspect = (float)Screen.width / (float)Screen.height;
    /// <summary>
    /// Zero never equals a real aspect, so hasInit is false on first use and the first getter call
    /// runs InitScreenInfo.
    /// </summary>
    private static float m_usingAspect = 0;//当前状态下用的高宽比  首次运行直接让他进入

    public delegate void ScreenChanged();
    /// <summary>
    /// 屏幕发生变化后的回调处理
    /// </summary>
    public static ScreenChanged OnScreenChanged = null;

    private static Vector2 m_realGameSize = new Vector2(Screen.width, Screen.height);//游戏的宽高   图片素材应该保持在多大的范围
    private static int m_activeMinHeight = 0;//游戏运行的区域的最低的y轴
    private static int m_activeMaxHeight = 0;//游戏运行的区域的最高y轴
    private static int m_activeMinWidth = 0;//游戏运行的区域的最小的x轴
    private static int m_activeMaxWidth = 0;//游戏运行的区域的最大x轴

    static Rect cameraRect = new Rect(0, 0, 1, 1);//当前屏幕的大小

    public static Vector2 GameSize
    {
        get
        {
            if (!hasInit)
            {
                InitScreenInfo();
            }
            return m_realGameSize;
        }
    }

    public static int width
    {
        get
        {
            if (!hasInit)
            {
                InitScreenInfo();
            }
            return (int)m_realGameSize.x; 
        }
    }
    public static int height
    {
        get
        {
            if (!hasInit)
            {
                InitScreenInfo();
            }
            return (int)m_realGameSize.y; 
        }
    }
    public static int activeMinHeight {
        get
        {
            if (!hasInit)
            {
                InitScreenInfo();
            }
            return m_activeMinHeight;
        }
    }
    public static int activeMaxHeight {
        get
        {
            if (!hasInit)
            {
                InitScreenInfo();
            }
            return m_activeMaxHeight;
        }
    }
    public static int activeMinWidth {
        get
        {
            if (!hasInit)
            {
                InitScreenInfo();
            }
            return m_activeMinWidth;
        }
    }
    public static int activeMaxWidth {
        get
        {
            if (!hasInit)
            {
                InitScreenInfo();
            }
            return m_activeMaxWidth;
        }
    }
    //是否已经初始化过了
    public static bool hasInit
    {
        get
        {
            // After InitScreenInfo one side of m_realGameSize equals the screen's, so this stays
            // true until the aspect changes exactly or that side no longer matches.
            return m_usingAspect == (float)Screen.width / (float)Screen.height && (m_realGameSize.x == Screen.width || m_realGameSize.y == Screen.height);//不同的应用分辨率，应该是返回真实值的
        }
    }
    /// <summary>
    /// 初始化计算
    /// </summary>
    public static void InitScreenInfo()
    {
        cameraRect = new Rect(0, 0, 1, 1);
        //分辨率重新设置
        m_realGameSize = new Vector2(Screen.width, Screen.height);
        // These full-screen bounds stay in effect when the aspect is exactly 16:9, as neither
        // branch below runs.
        m_activeMinHeight = 0;
        m_activeMaxHeight = Screen.height;
        m_activeMinWidth = 0;
        m_activeMaxWidth = Screen.width;
  

        m_runtimeAspect = (float)Screen.width / (float)Screen.height;
        m_usingAspect = m_runtimeAspect;
        //使用的比例是要按照横向屏幕计算的
        if (m_runtimeAspect < m_normalAspect)
        {
            // Narrower than 16:9, e.g. 1000x800: height becomes (int)(1000/1.777…) = 562, a share
            // of 0.7025, so y = 0.14875 and the active rows run from 119 to 681.
            float realHeight = (int)(Screen.width / m_normalAspect);
            float cameraViewealHeightPercent = realHeight / Screen.height;
            float cameraRectY = (1 - cameraViewealHeightPercent) / 2;
            cameraRect = new Rect(0, cameraRectY, 1, cameraViewealHeightPercent);

            m_realGameSize = new Vector2(Screen.width, realHeight);
            m_activeMinHeight = (Screen.height - (int)realHeight) / 2;
            m_activeMaxHeight = m_activeMinHeight + (int)realHeight;

        }
        else if (m_runtimeAspect > m_normalAspect)
        {
            // Wider than 16:9, e.g. 2400x1080: width becomes (int)(1080*1.777…) = 1920, a share of
            // 0.8, so x = 0.1 and the active columns run from 240 to 2160.
            float realWidth = (int)(Screen.height * m_normalAspect);
            float cameraViewealWidthPercent = realWidth / Screen.width;
            float cameraRectX = (1 - cameraViewealWidthPercent) / 2;
            cameraRect = new Rect(cameraRectX, 0, cameraViewealWidthPercent, 1);
            m_realGameSize = new Vector2(realWidth, Screen.height);
            m_activeMinWidth = (Screen.width - (int)realWidth) / 2;
            m_activeMaxWidth = m_activeMinWidth + (int)realWidth;
        }

        // Raised on every recomputation, including the first. hasInit is already true by then, so
        // a handler calling SetCameraRect does not recurse.
        if (OnScreenChanged != null)
        {
            OnScreenChanged();
        }
    }
    /// <summary>
    ///设置指定的摄像机的矩形布局
    /// </summary>
    /// <param name="camere"></param>
    public static void SetCameraRect(Camera camere)
    {
        if (!hasInit)
        {
            // This can raise OnScreenChanged, which is why CameraViewPortRect subscribes only
            // after its first call.
            InitScreenInfo();
        }
        if (camere != null)
        {
            camere.rect = cameraRect;
        }
    }
}
