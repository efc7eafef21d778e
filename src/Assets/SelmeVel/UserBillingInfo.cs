/*
 * Holds a user's billing figures: coins bought this month, the purchase cap and age.
 */
using Penguin.DM;


namespace SelmeVel
{
    public class UserBillingInfo
    {
        // 今月購入した課金通貨の量
        public int PurchasedSnsCoinInThisMonth { get; set; }

        // 購入できる課金通貨の上限
        public int? PurchaseLimit { get; set; }

        // ユーザーの年齢
        public int? Age { get; set; }

        /// <summary>
        /// purchaseLimit is a plain int, so this constructor never leaves PurchaseLimit null,
        /// although the property allows null.
        /// </summary>
        public UserBillingInfo(int purchasedSnsCoinInThisMonth, int purchaseLimit, int? age)
        {
            PurchasedSnsCoinInThisMonth = purchasedSnsCoinInThisMonth;
            PurchaseLimit = purchaseLimit;
            Age = age;
        }
    }
}
