/*
 * Forwards parameter changes to the shared ViewObserver instance, one call per kind of change, so
 * code changing a value need not know the observer's API.
 */
using Penguin.View.Common;

namespace SelmeVel
{
    /// <summary>
    /// パラメータ変化後に呼び出す処理集
    /// </summary>
    static class ViewUpdateSubject
    {
        public static void OnUpdateUserLevel()
        {
            ViewObserver.Instance.Notify( ObserveType.UserLevel );
        }

        public static void OnUpdateSnsCoin()
        {
            ViewObserver.Instance.Notify( ObserveType.SnsCoin );
        }

        public static void OnUpdateGachaTicket( bool positive )
        {
            // Gacha tickets use their own notify, which receives the positive flag, while the
            // other changes pass only an ObserveType.
            ViewObserver.Instance.NotifyGachaTicket( positive );
        }

        public static void OnUpdateLivePoint()
        {
            ViewObserver.Instance.Notify( ObserveType.LivePoint );
        }
    }
}
