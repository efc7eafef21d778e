// Stands in for Unity's UnityEngine.ILogger: the logger behind Debug (only its switch is used).
namespace UnityEngine
{
    public interface ILogger
    {
        bool logEnabled { get; set; }
    }
}
