// Stands in for Unity's UnityEngine.Logger (the object behind Debug.logger).
namespace UnityEngine
{
    internal sealed class DebugLogger : ILogger
    {
        public bool logEnabled { get; set; } = true;
    }
}
