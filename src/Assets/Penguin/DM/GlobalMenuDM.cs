using System.Collections.Generic;
using System.Linq;
using SelmeVel;
using Penguin.DM.SelmeVelDM;

namespace Penguin.DM
{
    /// <summary>
    /// グローバルメニューのボタンに出すバッジの文言 (出さないときは null)
    /// </summary>
    public static class GlobalMenuDM
    {
        public static string[] GetStoryBadge(bool isSelect)
        {
            var texts = new List<string>();
            if (UserDM.StoryMainPoint > 0 || UserDM.StoryEventPoint > 0)
            {
                texts.Add(LocaleDM.GetText("common", "ui_global_menu_badge_story_unlock"));
            }
            return ToBadge(isSelect, texts);
        }

        public static string[] GetUnitBadge(bool isSelect)
        {
            var texts = new List<string>();
            if (State.Inst.HomeState != null && State.Inst.HomeState.IsLevelUpCampaign)
            {
                texts.Add(LocaleDM.GetText("common", "ui_global_menu_badge_level_up_campaign"));
            }
            return ToBadge(isSelect, texts);
        }

        public static string[] GetGachaBadge(bool isSelect)
        {
            var texts = new List<string>();
            if (State.Inst.HomeState != null && State.Inst.HomeState.IsNewGacha)
            {
                texts.Add(LocaleDM.GetText("common", "ui_global_menu_badge_new_gacha"));
            }
            return ToBadge(isSelect, texts);
        }

        public static string[] GetLiveBadge(bool isSelect)
        {
            var texts = new List<string>();
            if (State.Inst.LiveCampaignList != null && State.Inst.LiveCampaignList.Count > 0)
            {
                texts.Add(LocaleDM.GetText("common", "ui_global_menu_badge_live_campaign"));
            }
            if (State.Inst.LiveEventList != null && State.Inst.LiveEventList.Count > 0)
            {
                texts.Add(LocaleDM.GetText("common", "ui_global_menu_badge_live_event"));
            }
            return ToBadge(isSelect, texts);
        }

        private static string[] ToBadge(bool isSelect, List<string> texts)
        {
            return isSelect || texts.Count == 0 ? null : texts.ToArray();
        }
    }
}
