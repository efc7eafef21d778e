// Stands in for the NativeInput plugin: hands the engine's touches to the game as NativeTouch, stamped with the
// native clock (the engine's clock, in seconds).
using System.Collections.Generic;
using UnityEngine;

public static class NativeInput
{
    private static bool attached;

    public static void AttachNativeInput_()
    {
        attached = true;
    }

    public static double GetSystemTime_()
    {
        return Time.realtimeSinceStartup;
    }

    public static NativeTouch[] GetTouches_()
    {
        if (!attached)
        {
            return null;
        }
        List<NativeTouch> touches = new List<NativeTouch>();
        for (int i = 0; i < Input.touchCount; i++)
        {
            Touch touch = Input.GetTouch(i);
            int state;
            if (touch.phase == TouchPhase.Began)
            {
                state = 0;
            }
            else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
            {
                state = 2;
            }
            else
            {
                state = 1;
            }
            NativeTouch native = new NativeTouch();
            native.fingerID = touch.fingerId;
            native.x = touch.position.x;
            native.y = touch.position.y;
            native.state = state;
            native.timeStamp = GetSystemTime_();
            touches.Add(native);
        }
        return touches.ToArray();
    }

    public static void OnNativeTouchUsed_()
    {
    }
}
