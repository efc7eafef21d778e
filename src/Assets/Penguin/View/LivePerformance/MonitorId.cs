/*
 * Identifies the two stage monitors by explicit IDs 1 and 2; no member has 0.
 */
namespace Penguin.View.LivePerformance
{
    public enum MonitorId
    {
        /// <summary>後側のモニター(センターモニターの前にある真ん中に映像が揃っている)</summary>
        CenterBack = 1,
        /// <summary>前側のモニター(センターモニターの後ろにある、中央以外に映像が映っている)</summary>
        CenterFront = 2
    }
}
