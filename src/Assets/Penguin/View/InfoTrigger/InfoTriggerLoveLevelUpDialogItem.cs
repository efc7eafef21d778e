/*
 * Dialog item for a love level rise. Setup reads the info. OnOpen, with no assets to load, tints
 * the before and after star images with the idol's colour and writes the before and after ranks
 * into the text under each star. Each child is looked up by hierarchy path and skipped silently if
 * absent, so moving a node in the prefab drops that part without any error.
 */
using UnityEngine;
using UnityEngine.UI;
using Jackpot;
using Penguin.AsyncRunner;
using Penguin.DM;
using Penguin.DM.Dbapi;
using Penguin.Loader;
using Penguin.View.Common;
using Penguin.View.Common.Dialog;
using Penguin.View.Live2D;

namespace Penguin.View.InfoTrigger
{
public class LoveLevelUpDialogItem : InfoTriggerCommonDialogItemBase
{
    public static readonly string StarBeforeHierarchyPath = "root/motion_star/before/star_base";
    /// <summary>
    /// Rank paths point at the number child of the matching star path, so both must change together
    /// if the prefab is restructured.
    /// </summary>
    public static readonly string RankBeforeHierarchyPath = "root/motion_star/before/star_base/number";
    public static readonly string StarAfterHierarchyPath = "root/motion_star/after/star_base_2";
    public static readonly string RankAfterHierarchyPath = "root/motion_star/after/star_base_2/number";

    private InfoTriggerDM.LoveLevelUpInfo info;

    public override bool EnableTapScreenButton { get { return true; } }
    public override SoundCueInfo OpenSE { get { return SoundDM.GetCueInfo(SoundEvent.CommonIdolLoveUp); } }
    protected override string Message { get { return info == null ? string.Empty : info.Message; } }
    protected override float MessageAnchoredDistance { get { return 95f; } }

    public override void Setup(Jackpot.IMemory parameter)
    {
        info = parameter.Get<InfoTriggerDM.LoveLevelUpInfo>(InfoTriggerDialogItemBase.InfoParamKey);
    }

    public override void OnOpen()
    {
        // The idol colour is rebuilt channel by channel into a UnityEngine Color, and the same
        // value tints both stars.
        Color idolColor = new Color(info.IdolColor.R, info.IdolColor.G, info.IdolColor.B, info.IdolColor.A);

        UnityEngine.Transform st = UIEffect.transform.Find(StarBeforeHierarchyPath);
        if (st != null)
        {
            Image starBefore = st.GetComponent<Image>();
            starBefore.color = idolColor;
        }

        st = UIEffect.transform.Find(StarAfterHierarchyPath);
        if (st != null)
        {
            Image starAfter = st.GetComponent<Image>();
            starAfter.color = idolColor;
        }

        st = UIEffect.transform.Find(RankBeforeHierarchyPath);
        if (st != null)
        {
            Text rankBefore = st.GetComponent<Text>();
            // The rank is shown through ToString, so a before rank of 3 appears as 3.
            rankBefore.text = info.BeforeRank.ToString();
        }

        st = UIEffect.transform.Find(RankAfterHierarchyPath);
        if (st != null)
        {
            Text rankAfter = st.GetComponent<Text>();
            rankAfter.text = info.AfterRank.ToString();
        }
    }
}
}
