namespace Penguin.View.Title
{
    using Penguin.AsyncRunner;
    using Penguin.DM;
    using Penguin.Loader;
    using Penguin.View.Common.Dialog;
    using Penguin.View.Tutorial;
    using SelmeVel;
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// ログイン後、ホームへ進む前の確認: 利用規約、お気に入りアイドル、通知のおすすめ、チュートリアル.
    /// </summary>
    public class TutorialChecker : MonoBehaviour
    {
        [SerializeField]
        private FavoriteIdolSelect favoriteIdolSelect;

        [SerializeField]
        private RectTransform logoParent;

        [SerializeField]
        private Animator titleLogoAnimator;

        private EntryPoint entryPoint;

        public void Setup(EntryPoint e)
        {
            this.entryPoint = e;
            this.favoriteIdolSelect.gameObject.SetActive(false);
        }

        /// <summary>
        /// タイトルロゴの演出
        /// </summary>
        public void PlayTitleEffect()
        {
            this.logoParent.gameObject.SetActive(true);
            this.titleLogoAnimator.SetTrigger("on");
        }

        /// <summary>
        /// 初回タイトル(FirstTitle)でログインした後の確認
        /// </summary>
        public IEnumerator<ICompleter> FirstTitleCheckRunner()
        {
            return this.CheckRunner();
        }

        /// <summary>
        /// タイトル(Title)でタップした後の確認
        /// </summary>
        public IEnumerator<ICompleter> TitleCheckRunner()
        {
            return this.CheckRunner();
        }

        private IEnumerator<ICompleter> CheckRunner()
        {
            // 利用規約
            if (!TitleDM.IsReadLatestTermsOfUse())
            {
                yield return new Completer(complete =>
                {
                    CommonDialog.Open(AssetPath.TermsOfUseDialogItemPath, TermsOfUseDialogItem.CreateParameter(complete));
                });
            }

            // お気に入りアイドル
            if (!TitleDM.IsSetFavoriteIdol())
            {
                yield return new Completer(complete =>
                {
                    this.favoriteIdolSelect.gameObject.SetActive(true);
                    this.favoriteIdolSelect.SelectComplete = complete;
                    this.favoriteIdolSelect.Setup(this.logoParent);
                });
            }

            // 通知のおすすめ(初回のみ)
            yield return new Completer(complete =>
            {
                TitleDM.InitializeFirebase(
                    done =>
                    {
                        var idol = new TitleDM.Idol(State.Inst.UserModel.UserStatus.FavoriteIdolId.Value);
                        NotifyRecommendDialogItem.Open(idol, done);
                    },
                    complete);
            });

            // チュートリアル(未了ならチュートリアルのシーンへ進む)
            yield return new Completer(complete =>
            {
                CheckLightOrHeavyDownload.Instance.entryPoint = this.entryPoint;
                CheckLightOrHeavyDownload.Instance.CheckTutorial(complete);
            });

            // タイトルのダウンロード(キャッシュクリア後はダウンロード方法の選択から)
            yield return new Completer(complete =>
            {
                CheckLightOrHeavyDownload.Instance.entryPoint = this.entryPoint;
                CheckLightOrHeavyDownload.Instance.CheckTitleDownload(complete);
            });

            TitleDM.SaveTutorialFlag();
            var homeParam = new Jackpot.Memory();
            homeParam.Set(Penguin.View.Home.EntryPoint.IsEnterFromTitleKey, true);
            Transition.LoadScene(SceneInfo.Home, homeParam);
        }
    }
}
