namespace Penguin.View.Common
{
    public enum ObserveType
    {
        /// <summary>
        /// ユーザレベルの変更があったとき
        /// </summary>
        UserLevel,

        /// <summary>
        /// SNSコインの数が変更したとき
        /// </summary>
        SnsCoin,

        /// <summary>
        /// ガチャチケットの数が変更したとき
        /// </summary>
        GachaTicket,
        
        /// <summary>
        /// ライブポイントの数が変更したとき
        /// </summary>
        LivePoint,

        /// <summary>
        /// グローバルメニューの表示状態が変更されたとき
        /// </summary>
        GlobalMenu,

        /// <summary>
        /// Values are implicit, so this member is 5 and UserLevel is 0, the default. Reordering
        /// changes every later value.
        /// </summary>
        KeepAliveCheckAntiAddiction,
    }
}
