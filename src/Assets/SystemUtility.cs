/*
 * Sets the target frame rate to 60 or 30, and sets vSyncCount to 0 so vSync does not override that
 * target on platforms that apply it.
 */
using UnityEngine;

public class SystemUtility
{
    /// <summary>
    /// フレームレートを60FPSにする
    /// </summary>
    public static void UseFullRefreshRate()
    {
        Application.targetFrameRate = 60;
        QualitySettings.vSyncCount = 0;
    }

    /// <summary>
    /// フレームレートを30FPSにする
    /// </summary>
    public static void UseHalfRefreshRate()
    {
        Application.targetFrameRate = 30;
        QualitySettings.vSyncCount = 0;
    }
}
