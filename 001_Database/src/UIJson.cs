/*
 * Parses the JSON text and builds one sprite for each frames entry that has a frame object. It
 * then sorts the sprites ordinally by name and replaces the atlas's list. Any early return leaves
 * the atlas's existing list as it was. Malformed JSON makes JsonDocument.Parse throw, and that is
 * not caught here.
 */
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

/// <summary>
/// Fills an atlas's sprite list from a TexturePacker JSON description ("frames": name ->
/// frame x/y/w/h, and for trimmed frames the sprite's place in its source size, which becomes
/// the sprite's padding). Sprite names drop the file extension; the list is sorted by name.
/// </summary>
public static class UIJson
{
    public static void LoadSpriteData(UIAtlas atlas, TextAsset asset)
    {
        if (atlas == null || asset == null || string.IsNullOrEmpty(asset.text))
        {
            return;
        }
        List<UISpriteData> sprites = new List<UISpriteData>();
        using (JsonDocument doc = JsonDocument.Parse(asset.text))
        {
            JsonElement frames;
            if (!doc.RootElement.TryGetProperty("frames", out frames) || frames.ValueKind != JsonValueKind.Object)
            {
                return;
            }
            foreach (JsonProperty entry in frames.EnumerateObject())
            {
                JsonElement value = entry.Value;
                JsonElement frame;
                // An entry without a frame object is skipped rather than added with zero size.
                if (!value.TryGetProperty("frame", out frame))
                {
                    continue;
                }
                UISpriteData sprite = new UISpriteData();
                string name = entry.Name;
                int dot = name.LastIndexOf('.');
                // For example, "icon.png" gives "icon" and "a.b.png" gives "a.b". A name whose
                // only dot is its first character is kept whole.
                sprite.name = dot > 0 ? name.Substring(0, dot) : name;
                sprite.x = GetInt(frame, "x");
                sprite.y = GetInt(frame, "y");
                sprite.width = GetInt(frame, "w");
                sprite.height = GetInt(frame, "h");

                JsonElement trimmed;
                JsonElement spriteSize;
                JsonElement sourceSize;
                // Padding is set only when trimmed is the JSON literal true and both size objects
                // exist; otherwise this code leaves it unset.
                if (value.TryGetProperty("trimmed", out trimmed) && trimmed.ValueKind == JsonValueKind.True
                    && value.TryGetProperty("spriteSourceSize", out spriteSize)
                    && value.TryGetProperty("sourceSize", out sourceSize))
                {
                    int left = GetInt(spriteSize, "x");
                    int top = GetInt(spriteSize, "y");
                    sprite.paddingLeft = left;
                    sprite.paddingTop = top;
                    // For example, with a source width of 100 and a trimmed sprite at x 10 with
                    // width 80, the right padding is 100 - (10 + 80) = 10.
                    sprite.paddingRight = GetInt(sourceSize, "w") - (left + GetInt(spriteSize, "w"));
                    sprite.paddingBottom = GetInt(sourceSize, "h") - (top + GetInt(spriteSize, "h"));
                }
                sprites.Add(sprite);
            }
        }
        sprites.Sort((UISpriteData a, UISpriteData b) => string.CompareOrdinal(a.name, b.name));
        atlas.spriteList = sprites;
    }

    private static int GetInt(JsonElement element, string name)
    {
        JsonElement value;
        // Missing keys and non-number values give 0. A number that is not an Int32, such as 1.5,
        // makes GetInt32 throw.
        return element.TryGetProperty(name, out value) && value.ValueKind == JsonValueKind.Number ? value.GetInt32() : 0;
    }
}
