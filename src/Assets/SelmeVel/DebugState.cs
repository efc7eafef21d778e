/*
 * Holds debug settings for the program: the four flag and number properties always read as false
 * or 0 and discard any value assigned to them, so the constructor's assignments to them have no
 * effect, and MoeSuit is the only member that keeps a value.
 */
using SelmeVel.Structure;
using Penguin.DM;

namespace SelmeVel
{
    public class DebugState
    {
        public DebugState()
        {
            this.IsDebugAuto = false;
            this.IsOneSecMode = false;
            this.LiveUIRandomSeed = 0;
            this.DebugNoteCount = 0;
            this.MoeSuit = null;
        }

        public bool IsDebugAuto {
            get {
                return false;
            }
            set {
            }
        }

        public bool IsOneSecMode {
            get {
                return false;
            }
            set {
            }
        }

        public int LiveUIRandomSeed {
            get {
                return 0;
            }
            set {
            }
        }

        public int DebugNoteCount {
            get {
                return 0;
            }
            set {
            }
        }

        /// <summary>
        /// Plain auto-property that stores what is assigned; it starts as null.
        /// </summary>
        public Suit MoeSuit { get; set; }
    }
}
