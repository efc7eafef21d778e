namespace Penguin
{
    /// <summary>
    /// CRIWARE のエラーでアプリを落とさないためのエラーハンドラ
    /// </summary>
    public class PenguinCriWareErrorHandler : CriWareErrorHandler
    {
    }
}
