using SelmeVel.Structure;

namespace SelmeVel.SVAPI
{
    /// <summary>
    /// カードをメダルに交換する。
    /// </summary>
    public class ExchangeCardToMedal : Rule<ExchangeCardToMedalRequest, UserModelResponse>
    {
        /// <summary>のAPIパス</summary>
        public override string Path { get { return "/medalShop/exchangeCardToMedal"; } }
    }
}
