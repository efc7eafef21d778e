// Stands in for the channel SDK bridge of the publisher (MiPush and WeChat): no push service or WeChat is present
// here, so no push registration id is had and WeChat reports not installed; delayed calls run on the engine clock.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ThirdPlatformSupport : MonoBehaviour
{
    private static ThirdPlatformSupport instance;

    /// <summary>Delays (milliseconds) at which RunMethodMuplie repeats a call.</summary>
    public static readonly int[] TimeDurion = { 0, 1000, 3000 };

    public static ThirdPlatformSupport Instance
    {
        get
        {
            if (instance == null)
            {
                var go = new GameObject("ThirdPlatformSupport");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<ThirdPlatformSupport>();
            }
            return instance;
        }
    }

    public void RegisterPush(string appId, string appKey)
    {
    }

    public string GetRegId()
    {
        return string.Empty;
    }

    public bool GetWeixinStatue()
    {
        return false;
    }

    public void RunMethodMuplie(Action method, List<int> delays)
    {
        this.StartCoroutine(this.RunAfter(method, delays));
    }

    private IEnumerator RunAfter(Action method, List<int> delays)
    {
        float elapsed = 0f;
        foreach (var delay in delays)
        {
            var wait = delay / 1000f - elapsed;
            if (wait > 0f)
            {
                yield return new WaitForSeconds(wait);
                elapsed += wait;
            }
            method();
        }
    }
}
