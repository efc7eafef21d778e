/*
 * Static helpers that switch screen sleep on or off, copy text to the Android clipboard and read
 * the first touch position.
 */
using UnityEngine;

public class ScreenUtility
{
    public ScreenUtility()
    {
    }

    /// <summary>
    /// スリープを許可
    /// </summary>
    public static void EnableSleep()
    {
        Screen.sleepTimeout = SleepTimeout.SystemSetting;
    }

    /// <summary>
    /// スリープを禁止
    /// </summary>
    public static void DisableSleep()
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    /// <summary>
    /// 端末のクリップボードにコピーする
    /// </summary>
    /// <param name="text">クリップボードにコピーする文字列</param>
    public static void CopyClipboard(string text)
    {
        // Relies on the Android Java bridge and the current Unity activity; the clip itself is set
        // inside runOnUiThread on the activity's UI thread.
        AndroidJavaClass UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject activity = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        activity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
        {
            AndroidJavaObject clipboard = activity.Call<AndroidJavaObject>("getSystemService", "clipboard");
            AndroidJavaClass ClipData = new AndroidJavaClass("android.content.ClipData");
            // The clip gets the fixed label simple text, with the given string as its content.
            AndroidJavaObject newPlainText = ClipData.CallStatic<AndroidJavaObject>("newPlainText", "simple text", text);
            clipboard.Call("setPrimaryClip", newPlainText);
        }));
    }

    public static Vector3 GetInputPosition()
    {
        Vector3 pos;
        // Only touch input counts: with no touches, including mouse-only input, it returns the
        // zero vector and logs an error. The touch's 2D position converts to a Vector3 with z at
        // 0.
        if (Input.touchCount > 0)
        {
            pos = Input.GetTouch(0).position;
        }
        else
        {
            pos = Vector3.zero;
            Penguin.PeLogger.Error("Cannot get touch position from Input.GetTouch(0)");
        }
        return pos;
    }
}
