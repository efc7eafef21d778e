// Stands in for CRI Sofdec2's CriMana.Player: nothing is shown. A movie file is blank, so its frame is the screen's
// size and it ends on the frame after it starts unless it loops; the player keeps its status and pause state.
namespace CriMana
{
    public class Player
    {
        public enum Status
        {
            Stop = 0,
            Dechead = 1,
            WaitPrep = 2,
            Prep = 3,
            Ready = 4,
            Playing = 5,
            PlayEnd = 6,
            Error = 7
        }

        public enum SetMode
        {
            New = 0,
            Append = 1,
            AppendRepeatedly = 2
        }

        private string path;
        private bool loop;
        private bool paused;
        private Status state = Status.Stop;
        private int startFrame;

        public MovieInfo movieInfo { get; private set; }

        public Status status
        {
            get
            {
                if (this.state == Status.Playing && !this.loop && !this.paused && UnityEngine.Time.frameCount > this.startFrame)
                {
                    this.state = Status.PlayEnd;
                }
                return this.state;
            }
        }

        public bool SetFile(object binder, string moviePath, SetMode setMode = SetMode.New)
        {
            this.path = moviePath;
            return moviePath != null;
        }

        public void Loop(bool sw)
        {
            this.loop = sw;
        }

        public void Prepare()
        {
            if (this.path != null)
            {
                this.state = Status.Ready;
            }
        }

        public void Start()
        {
            if (this.path == null)
            {
                this.state = Status.Error;
                return;
            }
            this.movieInfo = new MovieInfo((uint)UnityEngine.Screen.width, (uint)UnityEngine.Screen.height);
            this.startFrame = UnityEngine.Time.frameCount;
            this.state = Status.Playing;
        }

        public void Stop()
        {
            this.state = Status.Stop;
            this.movieInfo = null;
            this.paused = false;
        }

        public void Pause(bool sw)
        {
            this.paused = sw;
        }

        public bool IsPaused()
        {
            return this.paused;
        }
    }
}
