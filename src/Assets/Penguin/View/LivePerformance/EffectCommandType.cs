/*
 * Numbers the live effect commands with explicit values that have gaps: 1 to 10 cover log, simple,
 * laser and spotlight commands, and the rest use 21 to 23, 26 and 31. Code must match these exact
 * numbers, not positions in the list.
 */
namespace Penguin.View.LivePerformance
{
    public enum EffectCommandType
    {
        Log = 1,                    //ログ出力
        Simple = 2,                 //即時実行
        LaserLightPreset = 3,       //レーザー描画(プリセット/固定ルール)※廃止予定
        LaserLightRandom = 4,       //レーザー描画(ランダム指定)
        LaserLightRoundTrip = 5,    //レーザー描画(往復指定)
        LaserLightStop = 6,         //レーザー描画停止
        SpotLightPreset = 7,        //スポットライト描画(プリセット/固定ルール)※廃止予定
        SpotLightRandom = 8,        //スポットライト描画(ランダム指定)
        SpotLightRoundTrip = 9,     //スポットライト描画(往復指定)
        SpotLightStop = 10,         //スポットライト描画停止
        /// <summary>
        /// Values jump from 10 to 21 here; 11 to 20 and 24 to 25 have no member.
        /// </summary>
        PARLight = 21,              //PARライト制御(明るさのみ制御)
        PARLightPreset = 22,        //PARライト制御(明るさとプリセットの色を制御)
        BGColor = 23,               //背景色の変更
        CyalumePreset = 26,         //サイリウムプリセット発光
        MonitorMovie = 31,          //ステージモニタムービー再生(再生、停止、一時停止、再生再開)

    }
}
