/*
 * Shows the cards won from a gacha draw, either as one large card or as up to eleven small cards
 * in two grids, with card and particle effects that depend on rarity. Setup must run first: it
 * reads the gacha group, the gacha and the result list from the passed memory. LoadAssets then
 * uses that result list to pick the card prefab and to load effect prefabs only for rarities that
 * appear. OnLoad decides whether to offer another draw, builds the cards through LoadResults and
 * warns about overflowed cards. OnUnload, which OnFinish also runs, destroys the cards and the
 * effect container that LoadResults created.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Jackpot;
using Jigbox.Components;
using Penguin.DM;
using Penguin.DM.Dbapi;
using Penguin.Extends;
using Penguin.Loader;
using Penguin.View.Card;
using Penguin.View.Common;
using Penguin.View.Common.Card;
using Penguin.View.Common.Dialog;

namespace Penguin.View.Gacha
{
	/// <summary>
	/// ガチャ結果を表示するView
	/// </summary>
	public class GachaResult : SubSceneBase
	{

		public static readonly string						GachaGroupParamKey			= "GachaGroupKey";
		public static readonly string 						GachaParamKey 				= "GachaKey";
		public static readonly string 						GachaResultParamKey			= "GachaResultKey";
		/// <summary>
		/// Only rarities listed here get effects, and LoadAssets loads a prefab for a rarity only
		/// if some result has it, so the lookups in LoadResults find a loaded prefab.
		/// </summary>
		private static readonly Dictionary<CardRarity, string>	UIEffectPaths = new Dictionary<CardRarity, string> {
			{ CardRarity.SuperRare, 	"Effects/Gacha/Prefabs/13210200" },
			{ CardRarity.UltraRare, 	"Effects/Gacha/Prefabs/13210300" },
		};
		private static readonly Dictionary<CardRarity, string>	ParticleEffectPaths = new Dictionary<CardRarity, string> {
			{ CardRarity.SuperRare, 	"Effects/Gacha/Prefabs/13210201" },
			{ CardRarity.UltraRare, 	"Effects/Gacha/Prefabs/13210301" },
		};
		private static readonly Vector3						SingleCardEffectScale		= Vector3.one;
		private static readonly Vector3						MultipleCardsEffectScale	= Vector3.one * 0.5f;
		/// <summary>
		/// The first five small cards go into the upper grid and the rest, up to eleven in total,
		/// into the lower grid.
		/// </summary>
		private static readonly int							GridHalfSize				= 5;
		private static readonly int							GridFullSize				= 11;

		[SerializeField]
		private GachaDrawButton								gachaButton;
		[SerializeField]
		private SimpleButton								backButton;
		[SerializeField]
		private RectTransform								singleCard;
		[SerializeField]
		private Transform									cardGridUp;
		[SerializeField]
		private Transform									cardGridDown;
		[SerializeField]
		private Canvas										uiCanvas;

		/// <summary>
		/// Created by LoadResults beside the canvas to hold particle effects, and destroyed in
		/// OnUnload.
		/// </summary>
		private Transform									effectContainer;
		private EntryPoint									entryPoint;
		private GameObject									cardPrefab;
		private Dictionary<CardRarity, GameObject>			uiEffectPrefabs;
		private Dictionary<CardRarity, GameObject>			particleEffectPrefabs;
		private Penguin.View.Common.Card.Card				card;
    		/// <summary>
    		/// Small cards in display order; particle effects are matched to these cards by index.
    		/// </summary>
    		private List<SmallCard>								cardList = new List<SmallCard> ();
		private List<GachaResultDM.GachaResultCard>			result;
		private GachaGroup									gachaGroup;
		private Penguin.DM.Gacha 							gachaInfo;

		private GachaSelectIdol 							selectIdol;

		/// <summary>
		/// 読む込むアセットを取得
		/// 引数はActionで全て実装されているのでなし。
		/// </summary>
		/// <returns>アセットの読み込み処理のAsyncOperation</returns>
		public override IAsyncOperation LoadAssets ()
		{
			List<IAsyncOperation>	cor						= new List<IAsyncOperation>();
			// A single result needs the large card prefab and any other count the small one,
			// matching the Card or SmallCard component that LoadResults reads from the instance.
			cor.Add(AssetLoader.LoadAsync<GameObject>(result.Count == 1 ? AssetPath.CardPath : AssetPath.SmallCardPath, (obj) => {
                cardPrefab					= obj;
			}));
			cor.Add(AssetLoader.LoadAsync<Texture2D>(Penguin.DM.GachaResultDM.GetBackgroundImageAssetPath(), (Texture2D texture) => {
				// 背景画像
                BackgroundImage = texture;
			}));

			uiEffectPrefabs 				= new Dictionary<CardRarity, GameObject>();
			particleEffectPrefabs			= new Dictionary<CardRarity, GameObject>();
			foreach (var pair in UIEffectPaths)
			{
				if (result.Any(x => x.Rarity == pair.Key)) {
					CardRarity key = pair.Key;
					cor.Add(AssetLoader.LoadAsync<GameObject>(pair.Value, (obj) => {
						uiEffectPrefabs.Add(key, obj);
					}));
				}
			}
			foreach (var pair in ParticleEffectPaths)
			{
				if (result.Any(x => x.Rarity == pair.Key)) {
					CardRarity key = pair.Key;
					cor.Add(AssetLoader.LoadAsync<GameObject>(pair.Value, (obj) => {
						particleEffectPrefabs.Add(key, obj);
					}));
				}
			}

			// The callbacks fill cardPrefab, the background and both prefab dictionaries, and
			// LoadResults needs all of these, so the combined operation must finish before OnLoad
			// runs.
			return new MixedAsyncOperation(cor.ToArray());
		}

		/// <summary>
		/// エントリーポイントの設定
		/// </summary>
		/// <param name="e">エントリーポイント</param>
		public void BindEntryPoint (EntryPoint e)
		{
			entryPoint = e;

			// The entry point is read from the field when the button is clicked; during the
			// tutorial the button loads the home scene instead of going back.
			backButton.AddEvent(InputEventType.OnClick, () => {
				// チュートリアル中はトップ画面に遷移する
				if (TutorialMainPlayDM.IsTutorial())
				{
					Transition.LoadScene(SceneInfo.Home);
				}
				else
				{
					entryPoint.Back();
				}
			});
		}

		/// <summary>
		/// ガチャ情報と結果の格納
		/// </summary>
		/// <param name="param">パラメータ</param>
		public override void Setup (object param)
		{
			base.Setup (param);

			// param must be an IMemory holding values under the three keys above, or the cast
			// fails.
			IMemory mem = (IMemory)param;
			gachaGroup	= mem.Get<GachaGroup>(GachaGroupParamKey);
			gachaInfo	= mem.Get<Penguin.DM.Gacha>(GachaParamKey);
			result		= mem.Get<List<GachaResultDM.GachaResultCard>>(GachaResultParamKey);
		}

		/// <summary>
		/// リソースアンロード
		/// </summary>
		public override void OnUnload ()
		{
			if (card != null)
			{
				Destroy(card.gameObject);
				card = null;
			}

			foreach (SmallCard c in cardList)
			{
				Destroy(c.gameObject);
			}
			cardList.Clear();

			if (effectContainer != null)
			{
				Destroy(effectContainer.gameObject);
				effectContainer = null;
			}
		}

		/// <summary>
		/// リソースロード
		/// </summary>
		public override void OnLoad ()
		{
			// The draw button stays hidden unless both gacha values are present, the group has not
			// expired and another draw is possible.
			var bActive = false;
			// ガチャ期間内の場合は、ガチャボタン表示
			if (gachaGroup != null && gachaInfo != null && !GachaTopDM.IsGachaExpired(gachaGroup))
			{
				// ガチャ可能なら表示
				GachaTopDM.GachaDraw draw	= GachaTopDM.GetGachaDraw(gachaGroup, gachaInfo);
				if (draw.IsDrawable)
				{
					bActive = true;

					gachaButton.BindEntryPoint(entryPoint);
					gachaButton.Setup(gachaGroup, gachaInfo, draw, true);
				}
			}
			gachaButton.gameObject.SetActive(bActive);

			LoadResults();

			// オーバーフローメッセージの表示
			if (result.Any(m => m.IsOverflow))
			{
				// Shown after the cards are built when any result card is flagged as overflowing.
				MessageDialog.Open(GachaResultDM.GetGachaResultCardOverflowTitle(), GachaResultDM.GetGachaResultCardOverflowMessage());
			}
		}

		/// <summary>
		/// 終了処理
		/// </summary>
		protected override void OnFinish()
		{
			OnUnload();
		}
    
		/// <summary>
		/// ガチャ結果を表示
		/// </summary>
		private void	LoadResults()
		{
			// An existing container is reused, so repeated loads add effects to the same object.
			if (effectContainer == null)
			{
				// UIエフェクト、パーティクルエフェクトのコンテナを新規作成
				Canvas  canvas = ViewUtility.GetParentCanvas (transform); 
				effectContainer = new GameObject("EffectContainer").transform;
				effectContainer.SetParent (canvas.transform.parent, false);
				effectContainer.localPosition = new Vector3 (0f, 0f, 4.5f);
			}
				
			// Exactly one result uses the large card; zero results or more than one take the grid
			// path.
			if (result.Count == 1) 
			{
				// 単発演出
				GameObject obj = GameObject.Instantiate (cardPrefab) as GameObject;
				obj.transform.SetParent (singleCard, false);
				card	= obj.GetComponent<Penguin.View.Common.Card.Card>();
				card.ShowNewIcon (result.First ().IsNew);
				card.SetCardImage (result.First ().Image);
				card.SetParentSize();

				// Clicking the card opens the detail view for the single result's card id.
				card.SetClickEvent ((Penguin.View.Common.Card.Card c) => {
					var cardId = result.First ().CardId;
					FullScreenDialog.Open (AssetPath.CardDetailDialogItemPath, CardDetailDialogItem.CreateCardDetailParameter (cardId));
				});

				CardRarity rarity = result.First ().Rarity;
				if (UIEffectPaths.ContainsKey(rarity)) {
					GameObject cardEffect = GameObject.Instantiate (uiEffectPrefabs[rarity]) as GameObject;
					cardEffect.transform.SetParent (card.transform, false);
					cardEffect.transform.SetAsFirstSibling ();
					cardEffect.transform.localPosition = Vector3.zero;
					cardEffect.transform.localScale = SingleCardEffectScale;
				} 
				if (ParticleEffectPaths.ContainsKey(rarity)) {
					GameObject particleEffect = GameObject.Instantiate (particleEffectPrefabs[rarity]) as GameObject;
					particleEffect.transform.SetParent (effectContainer, false);
					// The effect takes the card's world x and y, and FitPositionZ then sets its z
					// to 0 inside the container.
					particleEffect.transform.position = new Vector3 (card.transform.position.x, card.transform.position.y);
					FitPositionZ (particleEffect.transform);
					// The scale is derived from the canvas camera, the base scale and a 1920 by
					// 1080 reference aspect.
					particleEffect.transform.localScale = ViewUtility.GetScreenAspectScale (uiCanvas.worldCamera, SingleCardEffectScale, 1920f / 1080f); 
				}
			}
			else 
			{
				// １１連演出
				Dictionary<int, Transform> effects = new Dictionary<int, Transform>( );
				// Results past the eleventh are not shown.
				for (int i = 0; i < result.Count && i < GridFullSize; ++i)
				{
					GameObject obj = GameObject.Instantiate (cardPrefab) as GameObject;
					if (i < GridHalfSize) {
						// 上のグリッド
						obj.transform.SetParent (cardGridUp, false);
					} else {
						// 下のグリッド
						obj.transform.SetParent (cardGridDown, false);
					}

					// カード表示
					SmallCard card = obj.GetComponent<SmallCard> ();
					card.ShowNewIcon (result [i].IsNew);
					card.SetCardImage (result [i].Image);
					card.SetClickEvent ((int cardId) => {
						SingletonMonoBehaviour<Sound>.Instance.Play (SoundDM.GetCueInfo (SoundEvent.CommonIdolCardSelect));
						FullScreenDialog.Open (AssetPath.CardDetailDialogItemPath, CardDetailDialogItem.CreateCardDetailParameter (cardId));
					});

					// カードエフェクト表示
					CardRarity rarity = result [i].Rarity;
					if (UIEffectPaths.ContainsKey (rarity)) {
						GameObject cardEffect = GameObject.Instantiate (uiEffectPrefabs [rarity]) as GameObject;
						cardEffect.transform.SetParent (card.transform, false);
						cardEffect.transform.SetAsFirstSibling ();
						cardEffect.transform.localPosition = Vector3.zero;
						cardEffect.transform.localScale = MultipleCardsEffectScale;
					}

					// パーティクルエフェクト表示
					if (ParticleEffectPaths.ContainsKey (rarity)) {
						GameObject particleEffect = GameObject.Instantiate (particleEffectPrefabs [rarity]) as GameObject;
						particleEffect.transform.SetParent (effectContainer, false);
						particleEffect.transform.localScale = ViewUtility.GetScreenAspectScale (uiCanvas.worldCamera, MultipleCardsEffectScale, 1920f / 1080f);
						// Effects are kept by result index so they can be placed after the grid
						// has laid out the cards.
						effects.Add (i, particleEffect.transform);
					}
					cardList.Add (card);
				}

				// 下のグリッドは上のグリッドに収まらない時のみ表示する
				if (result.Count > GridHalfSize) {
					cardGridDown.gameObject.SetActive (true);
					GridLayoutGroup g = cardGridDown.GetComponent<GridLayoutGroup> ();
					// With exactly eleven cards, the lower row of six is centred; shorter lower
					// rows, such as the two cards from seven results, align left.
					if (result.Count == GridFullSize) {
						g.childAlignment = TextAnchor.MiddleCenter;
					} else {
						g.childAlignment = TextAnchor.MiddleLeft;
					}
				} else {
					cardGridDown.gameObject.SetActive (false);
				}

				// With no particle effects there is nothing to position, so the layout rebuild is
				// skipped.
				if (effects.Count == 0) {
					return;
				}

				// エフェクトの位置調整
				LayoutRebuilder.ForceRebuildLayoutImmediate (cardGridUp.parent as RectTransform);
				// The forced rebuild above gives the grid cards their final positions; without it
				// the effects would take positions from before layout.
				for (int i = 0; i < cardList.Count; ++i) {
					if (effects.ContainsKey (i)) {
						RectTransform cardRect = cardList [i].transform as RectTransform;
						Transform effect = effects [i];
						effect.position = new Vector3 (cardRect.position.x, cardRect.position.y);
						FitPositionZ (effect);
					}
				}
			}
		}

		/// <summary>
		/// エフェクトをカード前面に表示する
		/// </summary>
		/// <param name="effect">エフェクトのTransform</param>
		private void FitPositionZ (Transform effect)
		{
			Vector3 position = effect.localPosition;
			// Scaling by (1, 1, 0) keeps local x and y and sets local z to 0, which puts the
			// effect in the container's plane.
			position.Scale (new Vector3 (1.0f, 1.0f, 0.0f));
			effect.localPosition = position;
		}
	}
}
