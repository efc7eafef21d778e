/*
 * Inspector tool for tuning how a card's idol image is framed. Idol, card type and step select a
 * master row, and that row's four fixed-point rates become the offset, scale and rotation fields.
 * These are applied to a transform or a material depending on the scene mode. Awake and OnValidate
 * run the cycle: write the inspector values into the edit row, load the sprite, then reapply the
 * transform; Save and Reset are public for callers. The MasterData instance is static, so every
 * TrimChan shares one set of edit rows.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Penguin.DM.Dbapi;
using Penguin.Loader;

namespace Penguin.Sandbox.TrimChan
{
	public class TrimChan : MonoBehaviour
	{
		/// <summary>
		/// This factor is applied to scale in LiveMonitor mode only.
		/// </summary>
		private static readonly float MonitorScreenHeight = 5.4f;
		private enum CardType
		{
			N_Basic,
			R_ShiningTV,
			R_Lesson,
			R_Cooking,
			SR_Headphone,
			SR_Dancing,
			UR_ShiningLive,
			UR_Military,
		}
		private enum IdolName
		{
			Otoya,
			Masato,
			Natsuki,
			Tokiya,
			Ren,
			Syo,
			Cecil,
			Reiji,
			Ranmaru,
			Ai,
			Camus
		}
		
		private enum SceneMode
		{
			Gacha,
			LiveResult,
			LiveCutIn,
			LiveMonitor,
			ThumbnailLarge,
		}
		
		[SerializeField] private IdolName idolName;
		[SerializeField] private CardType cardType;
		[SerializeField] private CardImageStep step = CardImageStep.Step1;

		/// <summary>
		/// Selection seen at the last OnValidate, so that edits can be written to the row that was
		/// shown before the selection changed.
		/// </summary>
		private IdolName prevIdolName;
		private CardType prevCardType;
		private CardImageStep prevStep;
		
		/// <summary>
		/// Overwritten by LoadCardInfo from the idol and card type selection, so it is not used as
		/// a lookup input.
		/// </summary>
		[SerializeField] private int cardId;

		[SerializeField] private float offsetX;

		[SerializeField] private float offsetY;

		[SerializeField] private float scale = 1;

		[SerializeField] private float rotationDegree;

		/// <summary> 回転と拡大を適用するTransform </summary>
		[SerializeField] private Transform idolTransform;

		[SerializeField] private RawImage idolImage;
		[SerializeField] private SpriteRenderer idolSprite;
		[SerializeField] private MeshRenderer idolMesh;

		[SerializeField] private SceneMode mode;
		[SerializeField] private string masterDataFilename;

		/// <summary>
		/// Local position captured in Awake; UpdateTransform adds the rotated offset to it.
		/// </summary>
		private Vector3 basePosition;
		/// <summary>
		/// Static and created once from the first instance's masterDataFilename; later instances
		/// reuse it.
		/// </summary>
		private static MasterData masterData;

		private MasterData.Row card;
		
		private bool initialized = false;

		private Dictionary<IdolName, int> idolNameMap = new Dictionary<IdolName, int>
		{
			{ IdolName.Otoya, 1 },
			{ IdolName.Masato, 2 },
			{ IdolName.Natsuki, 3 },
			{ IdolName.Tokiya, 4 },
			{ IdolName.Ren, 5 },
			{ IdolName.Syo, 6 },
			{ IdolName.Cecil, 7 },
			{ IdolName.Reiji, 8 },
			{ IdolName.Ranmaru, 9 },
			{ IdolName.Ai, 10 },
			{ IdolName.Camus, 11 },
		};

		/// <summary>
		/// The values do not follow enum order: R_ShiningTV is second in the enum but maps to 3,
		/// and R_Lesson maps to 2.
		/// </summary>
		private Dictionary<CardType, int> cardTypeMap = new Dictionary<CardType, int>
		{
				{ CardType.N_Basic, 1 },
				{ CardType.R_Lesson, 2 },
				{ CardType.R_ShiningTV, 3 },
				{ CardType.R_Cooking, 4 },
				{ CardType.SR_Headphone, 5 },
				{ CardType.SR_Dancing, 6 },
				{ CardType.UR_ShiningLive, 7 },
				{ CardType.UR_Military, 8 },

		};

		private Dictionary<CardImageStep, string> stepStringMap = new Dictionary<CardImageStep, string>
		{
			{CardImageStep.Step1, "step_1"},
			{CardImageStep.Step2, "step_2"},
		};
		
		private void Awake()
		{
			if (idolTransform != null)
			{
				basePosition = idolTransform.localPosition;
			}

			if (masterData == null)
			{
				var parameterBasePath = Application.dataPath + "/../../masterdata/real/";
				masterData = new MasterData(parameterBasePath + masterDataFilename);
			}
			
			prevIdolName = idolName;
			prevCardType = cardType;
			prevStep = step;

			Jackpot.MainThreadDispatcher.Initialize();
			
			// OnValidate returns early until this flag is set, so it never runs before the shared
			// data and previous selection exist.
			initialized = true;
			
			LoadAsset();
			LoadTransform();
			UpdateTransform();
		}

		// 再読み込みして変更のテストしたいのでawakeではなくOnValidateで呼び出している
		private void OnValidate()
		{
			if (!initialized)
				return;
			
			if (masterData == null)
			{
				var parameterBasePath = Application.dataPath + "/../../masterdata/real/";
				masterData = new MasterData(parameterBasePath + masterDataFilename);
			}
			
			// Id is 100000 + 1000 × idol number + card type number; for example, idol 4 with
			// R_Lesson (2) gives 104002.
			int prevId = 100000 + 1000 * idolNameMap[prevIdolName] + cardTypeMap[prevCardType];

			// This must run before LoadTransform, because the inspector values still belong to the
			// previously shown card and are stored into that card's edit row before being
			// replaced.
			EditRow(prevId, prevStep);

			LoadAsset();

			// Only a selection change reloads the fields from the row; otherwise the inspector's
			// own edits stay and are reapplied.
			if (prevStep != step || prevIdolName != idolName || prevCardType != cardType)
			{
				prevStep = step;
				prevIdolName = idolName;
				prevCardType = cardType;
				LoadTransform();
			}
			
			UpdateTransform();
		}

		public void Save()
		{
			// cardId is the field set by the last LoadCardInfo, so the current card's inspector
			// values are committed before the file is written.
			EditRow(cardId, step);
			masterData.Save();
		}

		public void Reset()
		{
			// Reverts every edit row to the last loaded or saved state, then refreshes the fields
			// and the view from it.
			masterData.ResetAll();

			LoadCardInfo();
			LoadTransform();
			UpdateTransform();
		}

		/// <summary>
		/// masterから読み出したパラメータを読み込む
		/// </summary>
		private void LoadTransform()
		{
			// Rates are stored as value × 10000, so 12500 gives a scale of 1.25.
			offsetX = card.OffsetXToFixRate / 10000.0f;
			offsetY = card.OffsetYToFixRate / 10000.0f;
			scale = card.ScaleToFixRate / 10000.0f;
			rotationDegree = card.DegreeToFixRate / 10000.0f;
		}

		/// <summary>
		/// パラメータの再設定
		/// </summary>
		/// <param name="cardId">調整したいCardID</param>
		private void EditRow(int cardId, CardImageStep step)
		{
			var row = masterData.GetEditRow(cardId, stepStringMap[step]);
			// The float-to-int cast truncates toward zero, dropping digits beyond four decimal
			// places.
			row.OffsetXToFixRate = (int)(offsetX * 10000.0f);
			row.OffsetYToFixRate = (int)(offsetY * 10000.0f);
			row.ScaleToFixRate = (int)(scale * 10000.0f);
			row.DegreeToFixRate = (int)(rotationDegree * 10000.0f);

			masterData.Edit(cardId, stepStringMap[step], row);
		}

		/// <summary>
		/// 画像データの読み込み
		/// </summary>
		private void LoadAsset()
		{
			LoadCardInfo();

			var path = card.IdolAssetPath;
			// ThumbnailLarge shows the whole card image; the other modes show the idol image.
			if (mode == SceneMode.ThumbnailLarge)
			{
				path = card.CardAssetPath;
			}

			// Loading is asynchronous; the callback fills whichever of the three targets is
			// assigned.
			AssetLoader.LoadAsync<Sprite>(path, delegate(Sprite sprite)
			{
				if (idolImage != null)
				{
					idolImage.texture = sprite.texture;
				}

				if (idolSprite != null)
				{
					idolSprite.sprite = sprite;
				}

				if (idolMesh != null)
				{
					idolMesh.sharedMaterial.SetTexture("_MainTex", sprite.texture);
				}
			}, null);
		}

		/// <summary>
		/// 座標の更新
		/// </summary>
		private void UpdateTransform()
		{
			// In ThumbnailLarge the trim is done by the RawImage material rather than the
			// transform, so the parameters go to a fresh material instance and the method returns.
			// Nothing is set while the image has no texture.
			if (mode == SceneMode.ThumbnailLarge)
			{
				if (idolImage.texture != null)
				{
					idolImage.material = Instantiate(idolImage.material);
					idolImage.material.SetFloat("_UIWidth", idolImage.rectTransform.rect.width);
					idolImage.material.SetFloat("_UIHeight", idolImage.rectTransform.rect.height);
					idolImage.material.SetFloat("_TextureWidth", idolImage.texture.width);
					idolImage.material.SetFloat("_TextureHeight", idolImage.texture.height);
					idolImage.material.SetFloat("_PivotX", offsetX);
					idolImage.material.SetFloat("_PivotY", offsetY);
					idolImage.material.SetFloat("_Scale", scale);
					idolImage.material.SetFloat("_Rotate", rotationDegree);
				}
				return;
			}

			if (idolTransform == null)
				return;

			float relativeScale = scale;

			if (mode == SceneMode.LiveMonitor)
			{
				// モニタの大きさによって表示が変わるのでスケールを変える
				relativeScale *= TrimChan.MonitorScreenHeight;
			}

			var rot = Quaternion.AngleAxis(rotationDegree, Vector3.forward);
			idolTransform.localScale = new Vector3(relativeScale, relativeScale, 1.0f);
			idolTransform.rotation = rot;

			// 公式人物画像ランタイム再現ツールを参考に移動/回転の折衷案
			Vector3 offset = new Vector3(offsetX, offsetY, 0.0f);
			// The offset uses scale without the LiveMonitor factor. For example, offset (0.1, 0,
			// 0) with scale 2 and 90 degrees becomes (0.2, 0, 0), which rotates to (0, 0.2, 0).
			offset.x *= scale;
			offset.y *= scale;
			offset.z *= scale;

			offset = rot * offset;
			idolTransform.localPosition = basePosition + offset;
		}

		/// <summary>
		/// 現在の設定でのマスターデータの取得
		/// </summary>
		private void LoadCardInfo()
		{
			// Same id formula as in OnValidate, here using the current selection.
			cardId = 100000 + 1000 * idolNameMap[idolName] + cardTypeMap[cardType];
			var step = stepStringMap[this.step];
			card = masterData.GetRowByCardIdStep(cardId, step);

			// When no row is found, card stays null and only an error is logged.
			if (card == null)
			{
				Debug.LogError("存在しないカードです CardId: " + cardId);
				return;
			}
		}
	}
}
