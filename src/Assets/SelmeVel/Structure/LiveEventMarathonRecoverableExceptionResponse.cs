/*
 * Marathon error payload whose only field is a string error key, matching the friend and gacha
 * variants.
 */
namespace SelmeVel.Structure
{
    /// <summary>
    /// EntryLiveEventMarathon, RetireLiveEventMarathon で使用。
    /// </summary>
    public class LiveEventMarathonRecoverableExceptionResponse: IDeserializable
    {
        public LiveEventMarathonRecoverableExceptionResponse() { }
        public string ErrorKey { get; set; }
    }
}
