/*
 * Laser groups numbered from 1; SideOut (4) has no SpotLightCategory match.
 */
namespace Penguin.View.LivePerformance
{
    public enum LaserLightCategory
    {
        Stage = 1, // ブロック：レース、トレイン、バトル
        Top = 2, // ブロック：レース、トレイン
        SideIn = 3, // ブロック：バトル
        SideOut = 4 // ブロック：バトル
    }
}
