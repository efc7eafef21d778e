namespace Penguin.DM
{
    public partial class InfoTriggerDM
    {
        /// <summary>
        /// インフォトリガーの演出に使う値
        /// </summary>
        public interface IInfoTrigger
        {
            string Message { get; }
            string MainEffectAssetPath { get; }
            string UIEffectAssetPath { get; }
            string AuraEffectAssetPath { get; }
        }
    }
}
