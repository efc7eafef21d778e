/*
 * Request payload of a mobile number string and a VerifyCodeType method; the constructor's short
 * mb and me parameters map to MobileNumber and Method, and both properties stay publicly settable.
 */
using Penguin.DM.Dbapi;

namespace SelmeVel.Structure
{
    /// <summary>
    /// ベリファイコード取得APIのリクエスト
    /// </summary>
    public class GetVerifyCodeRequest : ISerializable
    {
        public GetVerifyCodeRequest(string mb, VerifyCodeType me)
        {
            MobileNumber = mb;
            Method = me;
        }
        /// <summary>
        /// 携帯番号
        /// </summary>
        public string MobileNumber { get; set; }
        /// <summary>
        /// 認証方法（SMS/IVR）
        /// </summary>			
        public VerifyCodeType Method { get; set; }
    }
}
