/*
 * Error payload for gacha draws whose only field is a string error key.
 */
namespace SelmeVel.Structure
{
    public class GachaDrawRecoverableExceptionResponse : IDeserializable
    {
        public GachaDrawRecoverableExceptionResponse() { }
        public string ErrorKey { get; set; }
    }
}
