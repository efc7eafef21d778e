/*
 * Spotlight groups 1 to 3, sharing values with LaserLightCategory but lacking SideOut.
 */
namespace Penguin.View.LivePerformance
{
    public enum SpotLightCategory
    {
        Stage = 1, // ブロック：レース、トレイン、バトル
        Top = 2, // ブロック：レース、トレイン
        SideIn = 3, // ブロック：バトル
    }
}
