// Stands in for Unity's UnityEngine.WaitForSeconds: a coroutine waits this long on the engine's clock.
namespace UnityEngine
{
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }
}
