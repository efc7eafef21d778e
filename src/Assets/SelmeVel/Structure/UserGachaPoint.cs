/*
 * User model element splitting gacha points into three amounts, free, Apple and Google, kept as
 * separate ints rather than one total.
 */
using Penguin.DM.Dbapi;

namespace SelmeVel.Structure
{
    public class UserGachaPoint : BaseUserModelElement
    {
        public UserGachaPoint()
        {
        }

        public int FreeAmount { get; set; }
        public int AppleAmount { get; set; }
        public int GoogleAmount { get; set; }
    }
}
