namespace Penguin.View.LivePerformance
{
    /// <summary>
    /// プレイヤー以外がノーツを処理するときの相手です(<see cref="Player"/>の派生が使います)
    /// </summary>
    public class NPC
    {
    }
}
