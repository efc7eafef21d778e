/*
 * Deserializable response type that declares no properties at all.
 */
namespace SelmeVel.Structure
{
    public class GetVerifyCodeResponse : IDeserializable
    {
        public GetVerifyCodeResponse() { }

    }
}
