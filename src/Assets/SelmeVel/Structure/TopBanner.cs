/*
 * Home banner entry: an image path plus a BannerTransitionType and a free string parameter for the
 * transition; FetchHomeInfoResponse holds a list of these.
 */
using Penguin.DM.Dbapi;

namespace SelmeVel.Structure
{
    public class TopBanner : IDeserializable {
        public TopBanner() { }
        /// <summary>
        /// 画像パス
        /// </summary>
        public string ImagePath { get; set; }
        /// <summary>
        /// バナー遷移区分
        /// </summary>
        public BannerTransitionType TransitionType { get; set; }
        /// <summary>
        /// バナー遷移パラメータ
        /// </summary>
        public string TransitionParameter { get; set; }
    }
}
