/*
 * Displays one gacha tab button whose on and off images, NEW badge and click action come from a
 * GachaTopDM.GachaTab. OnAwake wires the button and spawns the badge prefab once, and Setup
 * supplies the data and the callback.
 */
using System;
using Jigbox.Components;
using static Penguin.DM.GachaTopDM;
using Penguin.Extends;
using Penguin.Loader;
using UnityEngine;
using UnityEngine.UI;

namespace Penguin.View.Gacha
{
    /// <summary>
    /// ガチャのタブView
    /// </summary>
    public class GachaTab : ViewBase
    {
        /// <summary>ボタン</summary>
        [SerializeField] private SimpleButton button;
        /// <summary>オンの時のタブ画像</summary>
        [SerializeField] private Image tabOnImage;
        /// <summary>オフの時のタブ画像</summary>
        [SerializeField] private Image tabOffImage;
        /// <summary>NEWアイコン</summary>
        [SerializeField] private GameObject newIcon;
        /// <summary>NEWアイコンPrefab</summary>
        [SerializeField] private GameObject newIconPrefab;

        /// <summary>
        /// Assigned only in Setup. The button handler added in OnAwake reads it at click time, so
        /// calling Setup again replaces the action.
        /// </summary>
        private Action onClick;

        /// <summary>
        /// Viewをセッティングする
        /// </summary>
        /// <param name="tab">ガチャタブ</param>
        /// <param name="clickEvent">クリック時イベント</param>
        public void Setup(Penguin.DM.GachaTopDM.GachaTab tab, Action clickEvent)
        {
            this.onClick = clickEvent;

            AssetLoader.LoadAllAsync<Sprite>
            (
                new string[] { tab.TabOnImageAssetPath, tab.TabOffImageAssetPath },
                (assets) =>
                {
                    // Indices follow the order of the path array: the first path fills the on
                    // image and the second fills the off image.
                    this.tabOnImage.sprite = assets[0];
                    this.tabOffImage.sprite = assets[1];
                }
            );

            // NEWアイコンの表示判定
            newIcon.SetActive(tab.IsNewArrival);
        }

        /// <summary>
        /// Viewの開始の処理
        /// </summary>
        protected override void OnAwake()
        {
            button.AddEvent(Jigbox.Components.InputEventType.OnClick, () =>
                {
                    this.onClick.NullSafeInvoke();
                }
            );

            // NEWアイコン生成
            Instantiate(this.newIconPrefab, newIcon.transform, false);
        }
    }
}
