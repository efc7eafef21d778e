/*
 * Resolves a suit id into the Live2D model, physics and texture asset paths for that suit, plus a
 * fixed list of collider part names. Idols listed in MainteIdolIds on SelmeVel.State.Inst get the
 * shared any_0001 model and a single texture instead of their own assets.
 */
using System.Linq;
using Penguin.DM.Dbapi;

namespace Penguin.DM
{
    public class Suit
    {
        public Suit(int id)
        {
            // IdolId and SuitId always come from the master row, even when the assets are replaced
            // below.
            var m = SuitMaster.Get(id);

            IdolId = m.IdolId;
            SuitId = m.Id;
            // The check runs once at construction, so a Suit keeps the assets chosen at that time
            // even if the list changes later.
            if (SelmeVel.State.Inst.MainteIdolIds.Contains(m.IdolId))
            {
                ModelName = "any_0001";
                MocAssetPath = "Live2D/Moc3/mdl_any_0001";
                PhysicsJsonAssetPath = "Live2D/Physics/phy_any_0001.physics";
                TexturePathNames = new[] { "Live2D/Textures/tex_any_0001" };
            }
            else
            {
                ModelName = m.ModelName;
                MocAssetPath = m.MocAssetPath;
                PhysicsJsonAssetPath = m.PhysicsJsonAssetPath;
                // Textures follow order_no, one path per SuitTextureMaster row for this suit; with
                // no rows the array is empty.
                TexturePathNames = SuitTextureMaster.Select("WHERE suit_id = ? ORDER BY order_no", m.Id).Select(i => i.TextureImageAssetPath).ToArray();
            }

            // The same 19 names are assigned for every suit and do not come from master data; the
            // trailing comments give each name's array index.
            ColliderPartNames = new[]
            {
                "D_REF_PT_FACE",// 0
                "D_REF_PT_NECK",// 1
                "D_REF_PT_HAND_R",// 2
                "D_REF_PT_HAND_L",// 3
            
                "D_REF_PT_ARM_R",// 4
                "D_REF_PT_ARM_L",// 5
                "D_REF_PT_MOUTH",// 6
                "D_REF_PT_HEAD",// 7
            
                "D_REF_PT_CHEEK",// 8
                "D_REF_PT_HIP",// 9

                "D_REF_PT_LEG_R",// 10
                "D_REF_PT_LEG_L",// 11

                "D_REF_PT_HEART",// 12

                "D_REF_PT_SIDEBODY1",// 13
                "D_REF_PT_SIDEBODY2",// 14
                "D_REF_PT_SIDEBODY3",// 15
                "D_REF_PT_UPPERBODY",// 16

                "D_REF_PT_ARM_L2",// 17
                "D_REF_PT_ARM_R2",// 18
            };
        }

        public int IdolId { get; private set; }
        public int SuitId { get; private set; }
        public string ModelName { get; private set; }
        public string MocAssetPath { get; private set; }
        public string PhysicsJsonAssetPath { get; private set; }
        public string[] TexturePathNames { get; private set; }
        public string[] ColliderPartNames { get; private set; }
    }
}
