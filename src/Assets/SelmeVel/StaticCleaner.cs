/*
 * Resets static state held across the app in one fixed sequence: subthreads, logout and the global
 * State, then the clock, master data, SQLite databases and linked-account data, and finally the
 * asset cache. callback is passed only to AssetLoader.Clean, the final step.
 */
using Penguin.Loader;
using System;

namespace SelmeVel
{
    static public class StaticCleaner
    {
        // static に保持している状態をここでクリアする
        static public void Clean(Action callback)
        {
            // サブスレッドのクリア
            Subthread.Clean();

            // ログアウト
            DMHttpApi.Logout();

            // ステートの破棄
            State.Set((StateObject)null);

            // 仮想時刻の破棄
            Clock.Reset();

            // マスターのインスタンスとキャッシュを消す
            MasterData.Reset();

            // データベースをすべてクローズ
            Sqlite.CloseAll();

            // RennotoId情報リセット
            RennotoId.Reset();

            // PlatformGameService情報リセット
            PlatformGameService.Reset();

            // Twitter関連情報リセット
            Twitter.Reset();

            // Assetのキャッシュを破棄する
            Penguin.Loader.AssetLoader.Clean(callback);
        }
    }
}
