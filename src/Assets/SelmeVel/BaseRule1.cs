using System;

namespace SelmeVel
{
    /// <summary>
    /// レスポンスが1種類のAPIの基底. リクエストを JSON にして <see cref="DMHttpApi.Call"/> で送り、
    /// 応答 [server_time, "master_version", result_type, body] の body を Response1 に戻す.
    /// </summary>
    public abstract class BaseRule1<Request, Response1>
    where Request : ISerializable
    where Response1 : class, IDeserializable, new()
    {
        /// <summary>APIパス</summary>
        public abstract string Path { get; }

        protected void SendMain(Request req, Action<Response1> onSuccess1, bool isGuarded, bool showRetryDialog)
        {
            RuleCall.Send(Path, typeof(Request), req, isGuarded, showRetryDialog, (resultType, body) =>
            {
                onSuccess1((Response1)Serialization.Deserialize(typeof(Response1), body));
            });
        }
    }
}
