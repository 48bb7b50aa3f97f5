/*
 * Gives each registered RawImage a fresh screen capture on every Refresh, skipping images that are
 * destroyed or inactive in the hierarchy.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 高斯模糊背景：保存背景图，刷新时给显示中的背景截一张新屏（模糊由渲染完成）
/// </summary>
public static class UIGaussianBlurLayer
{
    private static List<RawImage> m_ListImage = new List<RawImage>();

    public static void Add(RawImage image)
    {
        m_ListImage.Add(image);
    }
    public static void Refresh()
    {
        foreach (var item in m_ListImage)
        {
            // Destroyed images test false here and are skipped, but they stay in the list.
            if (item && item.gameObject.activeInHierarchy)
            {
                item.texture = ScreenCapture.CaptureScreenshotAsTexture();
            }
        }
    }
}
