/*
 * Shows a full-screen dialog in which the player picks one idol from a gacha's list, and returns
 * that choice through the shared parameter memory. Setup reads the GachaSelectIdolConfirm that
 * LoadAssets, Title and SetupContent all depend on, so it has to run first. LoadAssets preloads
 * every idol sprite, and OnOpen builds one cell per idol, routing taps to OnIdolClick. OK writes
 * the selection and cancel writes null before closing, and OnClose releases the sprites and
 * destroys the cells.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Jigbox.Components;
using Penguin.DM;
using Penguin.Extends;
using Penguin.Loader;
using static Penguin.DM.GachaTopDM;
using Penguin.View.Common.Dialog;

namespace Penguin.View.Gacha
{
    public class GachaIdolSelectDialogItem : FullScreenDialogItemBase
    {
        /// <summary>
        /// Key under which the caller's memory must hold the GachaSelectIdolConfirm that Setup
        /// reads.
        /// </summary>
        public static readonly string GachaSelectIdolConfirmParamKey = "GachaSelectIdolConfirmKey";
        /// <summary>
        /// Key the buttons write the result to: the chosen idol on OK and null on cancel. The
        /// caller reads it from the same memory after the dialog closes.
        /// </summary>
        public static readonly string GachaSelectIdolParamKey = "GachaSelectIdolKey";
        /// <summary>タイトルテキスト</summary>
        public override string Title { get { return gachaSelectIdolConfirm.Title; } }
        /// <summary>バックボタン有無</summary>
        public override bool HasBackButton { get { return false; } }

        /// <summary>情報テキスト</summary>
        [SerializeField] private TextView infoText;
        /// <summary>キャンセルボタン</summary>
        [SerializeField] private SimpleButton cancelButton;
        /// <summary>決定ボタン</summary>
        [SerializeField] private SimpleButton okButton;
        /// <summary>アイドルテンプレート</summary>
        [SerializeField] private GameObject idolTemplate;
        /// <summary>親</summary>
        [SerializeField] private Transform parent;

        
        private GachaSelectIdolConfirm gachaSelectIdolConfirm;
        private string[] idolImagePaths;
        private List<GachaIdolSelectCell> cellList = new List<GachaIdolSelectCell>();
        private GachaSelectIdol currentSelectedIdol;
        
        public override IAsyncOperation LoadAssets()
        {
            var loadingList = new List<IAsyncOperation>();

            var gachaSelectList = gachaSelectIdolConfirm.IdolList;
            if (gachaSelectList == null || gachaSelectList.Count <= 0)
            {
                // Null means there is nothing to wait for, and idolImagePaths stays unset, so
                // OnClose skips the cache clear.
                return null;
            }

            //画像取得
            idolImagePaths = gachaSelectList.Select((idol) => idol.IdolImageAssetPath).ToArray();

            loadingList.Add(AssetLoader.PreloadAll<Sprite>(idolImagePaths));
            return new MixedAsyncOperation(loadingList.ToArray());
        }

        public override void Setup(Jackpot.IMemory parameter)
        {
            gachaSelectIdolConfirm = parameter.Get<GachaSelectIdolConfirm>(GachaSelectIdolConfirmParamKey);
            // Stored so the button handlers added in OnAwake can write the result back into the
            // caller's memory.
            Parameter = parameter;
        }

        public override void OnOpen()
        {
            SetupContent();
        }

        public override void OnClose()
        {
            if (idolImagePaths != null && idolImagePaths.Length > 0)
            {
                AssetCache.Clear(idolImagePaths);
                // Nulled so a later OnClose without a new load does not clear the same paths
                // again.
                idolImagePaths = null;
            }

            foreach (var cell in cellList)
            {
                Destroy(cell.gameObject);
            }
            // Emptied so the next OnOpen rebuilds the list instead of appending to destroyed
            // cells.
            cellList.Clear();
        }

        protected override void OnAwake()
        {
            cancelButton.AddEvent(InputEventType.OnClick, () =>
            {
                Parameter.Set<GachaSelectIdol>(GachaSelectIdolParamKey, null);
                OnBack();
            });
            okButton.AddEvent(InputEventType.OnClick, () =>
            {
                Parameter.Set<GachaSelectIdol>(GachaSelectIdolParamKey, this.currentSelectedIdol);
                OnBack();
            });
        }

        /// <summary>
        /// 選択できるアイドルを生成し，セットアップする
        /// </summary>
        private void SetupContent()
        {
            foreach (var idol in gachaSelectIdolConfirm.IdolList)
            {
                // リストを構築する
                var item = Instantiate(idolTemplate);
                item.SetActive(true);
                item.transform.SetParent(parent, false);
                var cell = item.GetComponent<GachaIdolSelectCell>();
                cell.Setup(idol, OnIdolClick);
                cellList.Add(cell);
            }
            infoText.Text = this.gachaSelectIdolConfirm.Description;
            currentSelectedIdol = null;
            // OK starts disabled, and OnIdolClick enables it once an active idol is chosen.
            okButton.Clickable = false;
        }

        /// <summary>
        /// アイドルカードのタップ処理
        /// </summary>
        /// <param name="idol">選択されたアイドルObject</param>
        private void OnIdolClick(GachaSelectIdol idol)
        {
            // A tap on an inactive idol changes neither the highlight nor the selection.
            if(!idol.IsActive){
                return;
            }
            
            foreach (var cell in cellList)
            {
                // Matching is by Id: cells whose idol has the tapped Id are highlighted, and every
                // other cell is cleared.
                if (cell.Idol.Id == idol.Id)
                {
                    cell.SelectCell(true);
                }
                else
                {
                    cell.SelectCell(false);
                }
            }
            currentSelectedIdol = idol;
            // The idol has already been dereferenced above, so this enables OK after any accepted
            // tap.
            okButton.Clickable = !(currentSelectedIdol == null);
        }
    }
}
