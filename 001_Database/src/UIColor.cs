/// <summary>
/// Maps a ColorName to either a Unity Color or a six-digit hex RGB string. Red and Green have
/// explicit values, and every other name falls back to light gray, which is 240,240,240 or F0F0F0.
/// </summary>
public class UIColor
{
    public static UnityEngine.Color GetColor(ColorName name)
    {
        switch (name)
        {
            case ColorName.Red:
                {
                    // Channels are written as 0-255 values divided by 255 to give Unity's 0-1
                    // floats. This constructor sets alpha to 1.
                    return new UnityEngine.Color(200/255.0f, 10/255.0f, 10/255.0f);
                }
            case ColorName.Green:
                {
                    return new UnityEngine.Color(20/255.0f, 240/255.0f, 20/255.0f);
                }
            default:
                break;
        }

        return new UnityEngine.Color(240/255.0f, 240/255.0f, 240/255.0f);
    }

    public static string GetRGBColor(ColorName name)
    {
        switch (name)
        {
            case ColorName.Red:
            {
                return "E60A0A";
            }
            case ColorName.Green:
            {
                // 14F014 is 20,240,20, the same channels as Green in GetColor.
                return "14F014";
            }
            default:
                break;
        }

        return "F0F0F0";
    }
}
