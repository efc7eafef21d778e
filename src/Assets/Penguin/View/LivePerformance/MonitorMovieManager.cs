using System.Collections.Generic;
using UnityEngine;

namespace Penguin.View.LivePerformance
{
    /// <summary>
    /// ライブ会場のモニターごとに映像の再生・一時停止・停止を管理するクラスです
    /// </summary>
    public class MonitorMovieManager : MonoBehaviour
    {
        private class MonitorState
        {
            public string MovieName;
            public bool IsPaused;
            public int FadeTimeInMsec;
        }

        private Dictionary<MonitorId, MonitorState> monitors = new Dictionary<MonitorId, MonitorState>();

        public string GetPlayingMovieName(MonitorId monitorId)
        {
            MonitorState state;
            return monitors.TryGetValue(monitorId, out state) && !state.IsPaused ? state.MovieName : null;
        }

        public void Play(MonitorId monitorId, string movieName, int fadeTimeInMsec)
        {
            monitors[monitorId] = new MonitorState { MovieName = movieName, FadeTimeInMsec = fadeTimeInMsec };
        }

        public void Stop(MonitorId monitorId, int fadeTimeInMsec)
        {
            monitors.Remove(monitorId);
        }

        public void Pause(MonitorId monitorId)
        {
            MonitorState state;
            if (monitors.TryGetValue(monitorId, out state))
                state.IsPaused = true;
        }

        public void Resume(MonitorId monitorId)
        {
            MonitorState state;
            if (monitors.TryGetValue(monitorId, out state))
                state.IsPaused = false;
        }

        public void PauseAll()
        {
            foreach (var state in monitors.Values)
                state.IsPaused = true;
        }

        public void ResumeAll()
        {
            foreach (var state in monitors.Values)
                state.IsPaused = false;
        }

        public void StopAll()
        {
            monitors.Clear();
        }
    }
}
