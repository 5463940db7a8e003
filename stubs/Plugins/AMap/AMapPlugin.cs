// Stand-in for the AMap (Gaode) location and map plugin. The device's position comes from the
// settings AMAP_LATITUDE and AMAP_LONGITUDE (environment variables, degrees); GPS counts as on
// only when both are set. The map is not shown: it keeps its markers and its zoom level (setting
// AMAP_ZOOM, default 15), from which GetScale gives the metres one screen pixel spans. Nobody
// touches the map here, so the marker-click and scale-change events are never raised.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class AMapPlugin
{
    struct Marker
    {
        public Vector2 position;
        public Texture2D icon;
    }

    static AMapPlugin s_interface;

    public event Action<string> MarkerClickEvent;
    public event Action<float> ScaleChangeEvent;

    readonly Dictionary<string, Marker> m_markers = new Dictionary<string, Marker>();
    Action m_closeMapCallback;
    bool m_mapOpen;

    public static AMapPlugin Interface
    {
        get
        {
            if (s_interface == null)
                s_interface = new AMapPlugin();
            return s_interface;
        }
    }

    static bool TryReadSetting(string name, out float value)
    {
        return float.TryParse(Environment.GetEnvironmentVariable(name), NumberStyles.Float, CultureInfo.InvariantCulture, out value);
    }

    public bool GPSIsOpen()
    {
        float value;
        return TryReadSetting("AMAP_LATITUDE", out value) && TryReadSetting("AMAP_LONGITUDE", out value);
    }

    /// <summary>x is the latitude, y the longitude; zero when GPS is off.</summary>
    public Vector2 GetSelfLocation()
    {
        float latitude, longitude;
        if (!TryReadSetting("AMAP_LATITUDE", out latitude) || !TryReadSetting("AMAP_LONGITUDE", out longitude))
            return Vector2.zero;
        return new Vector2(latitude, longitude);
    }

    /// <summary>The system's location settings are not here to open; logged.</summary>
    public void OpenGPSSetting()
    {
        Debug.Log("AMapPlugin: GPS settings asked for; the location comes from AMAP_LATITUDE and AMAP_LONGITUDE");
    }

    public void OpenMap(Action onOpened)
    {
        m_mapOpen = true;
        if (onOpened != null)
            onOpened();
    }

    public void SetCloseMapCB(Action onClosed)
    {
        m_closeMapCallback = onClosed;
    }

    /// <summary>Ground metres per screen pixel at the map's zoom level, at the own latitude.</summary>
    public float GetScale()
    {
        float zoom;
        if (!TryReadSetting("AMAP_ZOOM", out zoom))
            zoom = 15.0f;
        double latitude = GetSelfLocation().x * Math.PI / 180.0;
        return (float)(156543.034 * Math.Cos(latitude) / Math.Pow(2.0, zoom));
    }

    public void CreateMarker(string name, Vector2 position, Texture2D icon)
    {
        Marker marker;
        marker.position = position;
        marker.icon = icon;
        m_markers[name] = marker;
    }

    public void UpdateMarker(string name, Vector2 position)
    {
        Marker marker;
        if (m_markers.TryGetValue(name, out marker))
        {
            marker.position = position;
            m_markers[name] = marker;
        }
    }

    public void RemoveMarker(string name)
    {
        m_markers.Remove(name);
    }

    public void ClearAll()
    {
        m_markers.Clear();
    }
}
