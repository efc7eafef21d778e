/*
 * PAR light presets; the only member takes 1, so 0 names no preset.
 */
namespace Penguin.View.LivePerformance
{
    /// <summary>
    /// 決められた動きで発光するPARライトのプリセットの種類
    /// </summary>
    public enum PARLightPresetPattern
    {
        InToOutSymmetryOnWhite = 1,    //左右交互に振るような動きで光る(白)
    }
}
