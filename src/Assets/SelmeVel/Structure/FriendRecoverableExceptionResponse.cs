/*
 * Error payload for friend operations that carries only a string error key.
 */
namespace SelmeVel.Structure
{
    public class FriendRecoverableExceptionResponse : IDeserializable
    {
        public FriendRecoverableExceptionResponse() { }
        public string ErrorKey { get; set; }
    }
}
