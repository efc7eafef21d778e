// Stands in for CRI ADX2's CriAtomServer component: calls its pre-process handler when the application pauses.
using System;

public class CriAtomServer : UnityEngine.MonoBehaviour
{
    public static CriAtomServer instance { get; private set; }

    public Action<bool> onApplicationPausePreProcess;

    private void Awake()
    {
        instance = this;
    }

    private void OnApplicationPause(bool appPause)
    {
        if (this.onApplicationPausePreProcess != null)
        {
            this.onApplicationPausePreProcess(appPause);
        }
    }

    private void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }
}
