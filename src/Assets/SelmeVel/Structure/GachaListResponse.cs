/*
 * Gacha listing result: a list of GachaGroup entries plus the accompanying user model.
 */
using System.Collections.Generic;

namespace SelmeVel.Structure
{
    public class GachaListResponse : IDeserializable
    {
        public GachaListResponse() { }
        public List<GachaGroup> GachaGroupList { get; set; }
        public UserModel UserModel { get; set; }
    }
}
