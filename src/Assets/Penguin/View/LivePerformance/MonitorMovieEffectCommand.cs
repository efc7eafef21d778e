/*
 * Controls the stage monitor videos as a timed command. The constructor stores a command type, a
 * target monitor, a video name and a fade time that it also turns into milliseconds. SetUp caches
 * the MonitorMovieManager from the spawned prefab. Execute sends the matching play, stop, pause or
 * resume to that one monitor. The engine-level Pause, Resume and Stop act on every monitor at
 * once.
 */
using UnityEngine;

namespace Penguin.View.LivePerformance
{
	public class MonitorMovieEffectCommand : EffectCommand
    {
		/// <summary>
		/// Null until SetUp finds the component.
		/// </summary>
		private MonitorMovieManager manager;

        public MonitorMovieEffectCommand(string verboseName, int time, 
            MonitorMovieCommandType commandType, MonitorId monitorId, string playMovieName, float fadeTime)
            : base(verboseName, time, EffectCommandType.MonitorMovie, AssetPath.MonitorMovieManager)
        {
            this.CommandType = commandType;
            this.MonitorId = monitorId;
            this.PlayMovieName = playMovieName;
            this.FadeTime = fadeTime;
            // The cast truncates, so 1.2 s becomes 1200 ms.
            this.FadeTimeInMsec = (int)(fadeTime * 1000);
        }

        public MonitorMovieCommandType CommandType { get; private set; }

        public MonitorId MonitorId { get; private set; }

        public string PlayMovieName { get; private set; }

        public float FadeTime { get; private set; }

        public int FadeTimeInMsec { get; private set; }

		public override bool SetUp (GameObject gameObject)
		{
			this.manager = gameObject.GetComponent<MonitorMovieManager>();
            return this.manager != null;
		}

        public override void Execute(Engine engine)
		{
            //中央の動画は再生できない。
            if(this.MonitorId == MonitorId.CenterBack)
            {
                // Commands for CenterBack are dropped before the switch, whatever their type.
                return;
            }

			// A command type with no matching case does nothing.
			switch (this.CommandType)
            {
                case MonitorMovieCommandType.Play:
                    // Only Play uses PlayMovieName; Stop uses just the fade, and Pause and Resume
                    // use neither.
                    this.manager.Play(this.MonitorId, PlayMovieName, FadeTimeInMsec);
                    break;
                case MonitorMovieCommandType.Stop:
                    this.manager.Stop(this.MonitorId, FadeTimeInMsec);
                    break;
                case MonitorMovieCommandType.Pause:
                    this.manager.Pause(this.MonitorId);
                    break;
                case MonitorMovieCommandType.Resume:
                    this.manager.Resume(this.MonitorId);
                    break;
            }
        }
        
        public override void Pause(Engine engine)
		{
			// Pauses every monitor, not only MonitorId.
			this.manager.PauseAll();
		}

		public override void Resume(Engine engine)
		{
			this.manager.ResumeAll();
		}

		public override void Stop (Engine engine)
		{
			// Stops every monitor, not only MonitorId.
			this.manager.StopAll();
		}
	}
}
