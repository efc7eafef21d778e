/*
 * Finds the star SpriteRenderers under fixed child paths once and assigns sprites to them for the
 * gacha star layout. Initialize caches one single-star renderer and eleven multi-star renderers,
 * then sets a flag so later calls return at once. StarRingLayout calls Initialize itself when
 * needed. A single sprite goes to the single star, while two or more fill the multi-star slots in
 * order and hide the unused slots.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Penguin.View.Gacha.Animation
{
	/// <summary>
	/// ガチャ演出の星レイアウトを管理
	/// </summary>
	public class StarRingController : MonoBehaviour
	{
		/// <summary>
		/// 星の総数
		/// </summary>
		private static readonly int								TotalStarCount			= 11;
		/// <summary>
		/// 一つ星のレイヤー
		/// </summary>
		private static readonly string							SingleStarHierachy		= "root/zoom/star_single/single";
		/// <summary>
		/// 複数星のレイヤー
		/// </summary>
		private static readonly List<string>					MultipleStarsHierachy	= new List<string>() {
																							"root/zoom/star_multi/001_motion/001",
																							"root/zoom/star_multi/002_motion/002",
																							"root/zoom/star_multi/003_motion/003",
																							"root/zoom/star_multi/004_motion/004",
																							"root/zoom/star_multi/005_motion/005",
																							"root/zoom/star_multi/006_motion/006",
																							"root/zoom/star_multi/007_motion/007",
																							"root/zoom/star_multi/008_motion/008",
																							"root/zoom/star_multi/009_motion/009",
																							"root/zoom/star_multi/010_motion/010",
																							"root/zoom/star_multi/011_motion/011",
																						};
		/// <summary>
		/// 一つ星の追加場所
		/// </summary>
		private	SpriteRenderer					singleStar;
		/// <summary>
		/// 複数星の追加場所
		/// </summary>
		private	List<SpriteRenderer>			multipleStars;

		/// <summary>
		/// 初期化済みかどうか
		/// </summary>
		private	bool							init;

		/// <summary>
		/// 初期化処理
		/// </summary>
		public	void	Initialize()
		{
			if (init)
			{
				return;
			}

			// 一ツ星画像の追加場所
			Transform	t	= transform.Find(SingleStarHierachy);
			PeLogger.Assert(t != null, "No star gameObject found");
			singleStar	= t.GetComponent<SpriteRenderer>();

			// 複数星画像の追加場所
			multipleStars	= new List<SpriteRenderer>();
			// TotalStarCount must not exceed the number of paths, because each index reads
			// MultipleStarsHierachy[i].
			for (int i = 0; i < TotalStarCount; ++i)
			{
				t	= transform.Find(MultipleStarsHierachy[i]);
				PeLogger.Assert(t != null, "No star gameObject found");

				multipleStars.Add(t.GetComponent<SpriteRenderer>());
			}

			init	= true;
		}

		/// <summary>
		/// レイアウトを設定する
		/// </summary>
		public	void	StarRingLayout(List<Sprite> sprites)
		{
			// An empty list logs an error and leaves every renderer unchanged.
			if (sprites.Count == 0)
			{
				PeLogger.Error("Not star to layout");
				return;
			}

			if (!init)
			{
				Initialize();
			}

			// 一ツ星の時
			if (sprites.Count == 1)
			{
				// Only the single star is set here; the multi-star slots keep whatever they showed
				// before.
				singleStar.sprite	= sprites[0];
				return;
			}
			// 複数星の時
			else
			{
				// Loops over the eleven slots rather than the sprites, so sprites past the
				// eleventh are ignored; with 3 sprites, slots 0 to 2 show them and slots 3 to 10
				// are deactivated.
				for (int i = 0; i < multipleStars.Count; ++i)
				{
					if (i < sprites.Count)
					{
						multipleStars[i].sprite	= sprites[i];
						multipleStars[i].gameObject.SetActive(true);
					}
					else
					{
						multipleStars[i].gameObject.SetActive(false);
					}
				}
			}
		}
	}
}
