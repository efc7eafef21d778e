using Penguin.DM.Dbapi;

namespace SelmeVel.Structure
{
    /// <summary>
    /// カード画像ステップ設定リクエスト
    /// </summary>
    public class CardSetCardImageStepRequest : ISerializable
    {
        /// <summary>
        /// カード画像ステップ設定リクエスト　インスタンス初期化
        /// </summary>
        /// <param name="userCardId">user_card_id</param>
        /// <param name="step">カード画像ステップ</param>
        public CardSetCardImageStepRequest(int userCardId, CardImageStep step)
        {
            // Step is the same CardImageStep enum that LiveResultState reads from a card thumbnail
            // to pick the result screen image.
            this.UserCardId = userCardId;
            this.Step = step;
        }
        /// <summary>
        /// user_card_id
        /// </summary>
        public int UserCardId { get; private set; }

        /// <summary>
        /// card_image_step
        /// </summary>
        public CardImageStep Step { get; private set; }
    }
}
