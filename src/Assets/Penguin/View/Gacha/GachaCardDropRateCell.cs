using UnityEngine;
using UnityEngine.UI;
using Penguin.Extends;
using Jigbox.Components;
using Penguin.DM;

namespace Penguin.View.Gacha
{
	/// <summary>
	/// ガチャ排出確率表示のテーブルのセル表示
	/// </summary>
	public class GachaCardDropRateCell : ViewBase
	{
		/// <summary>
		/// タイトルのGameObject
		/// </summary>
		[SerializeField]
		private	GameObject			titleNode;
		/// <summary>
		/// タイトルに表示するテキスト
		/// </summary>
		[SerializeField]
		private	LocalizedText		titleName;
		/// <summary>
		/// カードのGameObject
		/// </summary>
		[SerializeField]
		private	GameObject			cellNode;
		/// <summary>
		/// カードに表示するテキスト
		/// </summary>
		[SerializeField]
		private	TextView			cardName;
		/// <summary>
		/// 背景左のGameObject
		/// </summary>
		[SerializeField]
		private	GameObject			cellLeftCorner;
		/// <summary>
		/// 背景右のGameObject
		/// </summary>
		[SerializeField]
		private	GameObject			cellRightCorner;
		/// <summary>
		/// カード左側背景
		/// </summary>
		[SerializeField]
		private	Image				cellLeftBackground;
		/// <summary>
		/// カード右側背景
		/// </summary>
		[SerializeField]
		private	Image				cellRightBackground;
		/// <summary>
		/// 排出確率に表示するテキスト
		/// </summary>
		[SerializeField]
		private	TextView			rateText;

		/// <summary>
		/// セットアップする
		/// </summary>
		public void	Setup()
		{
			// With both nodes hidden the cell shows as blank.
			titleNode.SetActive(false);
			cellNode.SetActive(false);
		}

		/// <summary>
		/// セットアップする
		/// </summary>
		/// <param name="title">タイトル文言</param>
		public void	Setup(string title)
		{
			// The title and card nodes are exclusive, so each overload sets both to clear whatever
			// a previous setup left on the cell.
			titleNode.SetActive(true);
			cellNode.SetActive(false);

			titleName.text	= title;
		}

		/// <summary>
		/// セットアップする
		/// </summary>
		/// <param name="cardInfo">カードのデータ</param>
		/// <param name="isLastCell">最終セルか</param>
		/// <param name="isGray">色違い判定</param>
		public void	Setup(GachaTopDM.GachaCard cardInfo, bool isLastCell, bool isGray)
		{
			titleNode.SetActive(false);
			cellNode.SetActive(true);

			// 背景パーツ
			cellLeftCorner.SetActive(isLastCell);
			// The corner pieces appear only on the last cell, closing off the bottom of the table.
			cellRightCorner.SetActive(isLastCell);
			// 背景色
			Color	backgroundColor	= isGray ? UIColor.ColorType.TableGray.GetColor() : Color.white;
			// Both halves get the same color so the row reads as one band.
			cellLeftBackground.color	= backgroundColor;
			cellRightBackground.color	= backgroundColor;

			// カード名
			cardName.Text	= cardInfo.CardName;
			// 排出確率
			rateText.Text	= cardInfo.CardRate;
		}
	}
}
