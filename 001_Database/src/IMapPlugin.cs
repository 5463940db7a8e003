using System;
using UnityEngine;

/// <summary>
/// 地图插件接口
/// </summary>
public interface IMapPlugin
{

    /// <summary>
    /// Uses the MarkerClick and ScaleChange delegates defined alongside.
    /// </summary>
    event MarkerClick MarkerClickEvent;
    event ScaleChange ScaleChangeEvent;
    /// <summary>
    /// 打开地图
    /// </summary>
    void OpenMap(Action cb = null);

    /// <summary>
    /// 创建角色标记
    /// </summary>
    void CreateMarker(string name, Vector2 latlng, Texture2D headPic);

    /// <summary>
    /// 删除角色标记
    /// </summary>
    void RemoveMarker(string name);

    /// <summary>
    /// 更新角色标记所在经纬度
    /// </summary>
    void UpdateMarker(string name, Vector2 latlng);

    /// <summary>
    /// 清空所有标记
    /// </summary>
    void ClearAll();

    /// <summary>
    /// 得到自己所在位置的经纬度
    /// </summary>
    Vector2 GetSelfLocation();

    /// <summary>
    /// 获取当前缩放
    /// </summary>
    float GetScale();

    /// <summary>
    /// 设置关闭地图的回调
    /// </summary>
    void SetCloseMapCB(Action cb);

    /// <summary>
    /// GPS是否开启
    /// </summary>
    bool GPSIsOpen();

    /// <summary>
    /// 打开GPS设置界面
    /// </summary>
    void OpenGPSSetting();
}
