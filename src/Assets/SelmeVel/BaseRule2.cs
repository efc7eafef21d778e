using System;

namespace SelmeVel
{
    /// <summary>
    /// レスポンスが2種類のAPIの基底. result_type が 0 なら Response1、1 なら Response2 に戻す.
    /// </summary>
    public abstract class BaseRule2<Request, Response1, Response2>
    where Request : ISerializable
    where Response1 : class, IDeserializable, new()
    where Response2 : class, IDeserializable, new()
    {
        /// <summary>APIパス</summary>
        public abstract string Path { get; }

        protected void SendMain(Request req, Action<Response1> onSuccess1, Action<Response2> onSuccess2, bool isGuarded, bool showRetryDialog)
        {
            RuleCall.Send(Path, typeof(Request), req, isGuarded, showRetryDialog, (resultType, body) =>
            {
                if (resultType == 0)
                {
                    onSuccess1((Response1)Serialization.Deserialize(typeof(Response1), body));
                }
                else
                {
                    onSuccess2((Response2)Serialization.Deserialize(typeof(Response2), body));
                }
            });
        }
    }
}
