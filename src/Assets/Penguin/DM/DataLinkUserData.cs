namespace Penguin.DM
{
    /// <summary>
    /// データ連携で表示するユーザー情報
    /// </summary>
    public class DataLinkUserData
    {
        public DataLinkUserData(int userId, string name, int level, long lastPlayedAt, int freeSnsCoin, int billingSnsCoin)
        {
            UserId = userId;
            Name = name;
            Level = level;
            LastPlayedAt = lastPlayedAt;
            FreeSnsCoin = freeSnsCoin;
            BillingSnsCoin = billingSnsCoin;
        }

        public int UserId { get; private set; }
        public string Name { get; private set; }
        public int Level { get; private set; }
        public long LastPlayedAt { get; private set; }
        public int FreeSnsCoin { get; private set; }
        public int BillingSnsCoin { get; private set; }
    }
}
