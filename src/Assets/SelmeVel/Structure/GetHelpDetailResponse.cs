/*
 * Help response whose only content is the detail text string.
 */
namespace SelmeVel.Structure
{
    public class GetHelpDetailResponse : IDeserializable
    {
        public GetHelpDetailResponse() { }
        public string Detail { get; set; }
    }
}
