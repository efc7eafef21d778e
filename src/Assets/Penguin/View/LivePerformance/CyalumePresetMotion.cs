/*
 * Preset cyalume motion IDs with explicit values that skip 4 to 9, so DuringLiveNormal is 10, not
 * 4.
 */
namespace Penguin.View.LivePerformance
{
    public enum CyalumePresetMotion
    {
        BeforeLive = 1,                 //ライブ開始前
        LiveClear = 2,                  //ライブクリア
        LiveFail = 3,                   //ライブ失敗
        DuringLiveNormal = 10,          //ライブ中
    }
}
