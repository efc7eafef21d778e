// Stands in for Jigbox.NovelKit.AdvScriptParams: how a scenario line splits into parameters (tab-separated).
namespace Jigbox.NovelKit
{
    public static class AdvScriptParams
    {
        public static readonly char[] Delimiter = { '\t' };

        public static string Join(string[] param)
        {
            return string.Join(Delimiter[0].ToString(), param);
        }
    }
}
