using SelmeVel;
using Penguin.DM;

namespace SelmeVel.Structure
{
    /// <summary>
    /// 空のレスポンス
    /// </summary>
    public class EmptyResponse : IDeserializable
    {
        //EmptyResponse インスタンス初期化
        public EmptyResponse() { }
    }
}
