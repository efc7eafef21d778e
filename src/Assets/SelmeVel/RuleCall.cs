using System;
using System.Collections.Generic;
using System.Text;
using MiniJSON;

namespace SelmeVel
{
    /// <summary>
    /// BaseRule1 / BaseRule2 が共有する送受信. 応答配列の [0] で時刻を合わせ、[1] を ServerEventReceiver に渡し、
    /// [2] の結果種別と [3] の本体をコールバックに返す.
    /// </summary>
    internal static class RuleCall
    {
        public static void Send(string path, Type requestType, object req, bool isGuarded, bool showRetryDialog, Action<long, Dictionary<string, object>> onResult)
        {
            var dict = req == null || req is EmptyRequest ? new Dictionary<string, object>() : Serialization.Serialize(requestType, req);
            var data = Encoding.UTF8.GetBytes(Json.Serialize(dict));
            DMHttpApi.Call(path, data, (res, sentTime) =>
            {
                var list = (List<object>)Json.Deserialize(Encoding.UTF8.GetString(res));
                Clock.Sync((long)list[0], sentTime);
                HttpSubject.OnFinish(isGuarded);
                ServerEventReceiver.OnReceive(list, () =>
                {
                    onResult((long)list[2], list[3] as Dictionary<string, object> ?? new Dictionary<string, object>());
                });
            }, isGuarded, showRetryDialog, MasterData.MasterVersion);
        }
    }
}
