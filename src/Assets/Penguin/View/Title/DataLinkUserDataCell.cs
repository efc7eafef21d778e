/*
 * Fills one cell of a data-link user display from a pair of header text and DataLinkUserData. It
 * writes the user ID, name, level, last play time and coin counts into serialized text fields,
 * with labels and formatting supplied by TitleDM.
 */
using Jackpot;
using Penguin.DM;
using Penguin.Extends;
using UnityEngine;

namespace Penguin.View.Title
{
	public class DataLinkUserDataCell : ViewBase
	{
		public void Setup(Tuple<string, DataLinkUserData> data)
		{
			headerText.text = data.Item1;
			userIdText.text = TitleDM.GetUserIDString(data.Item2.UserId);
			userNameText.text = data.Item2.Name;
			userLvText.text = data.Item2.Level.ToString();
			// LastPlayedAt is read as Unix seconds and converted to a UTC DateTimeOffset before
			// TitleDM formats it.
			lastLoginText.text = TitleDM.GetLastLoginAtString(System.DateTimeOffset.FromUnixTimeSeconds(data.Item2.LastPlayedAt));
			// The total is free plus billing coins: 30 free and 70 billing show 100, and the two
			// parts also appear separately below.
			snsCoinText.text = (data.Item2.FreeSnsCoin + data.Item2.BillingSnsCoin).ToString();
			snsCoinDetailFreeText.text = TitleDM.GetSnsCoinFreeString();
			snsCoinDetailPaymentText.text = TitleDM.GetSnsCoinPaymentString();
			snsCoinDetailFreeCountText.text = data.Item2.FreeSnsCoin.ToString();
			snsCoinDetailPaymentCountText.text = data.Item2.BillingSnsCoin.ToString();
		}

		[SerializeField]
		private LocalizedText headerText;

		[SerializeField]
		private LocalizedText userIdText;

		[SerializeField]
		private LocalizedText userNameText;

		[SerializeField]
		private LocalizedText userLvText;

		[SerializeField]
		private LocalizedText lastLoginText;

		[SerializeField]
		private LocalizedText snsCoinText;

		[SerializeField]
		private LocalizedText snsCoinDetailFreeText;

		[SerializeField]
		private LocalizedText snsCoinDetailPaymentText;

		[SerializeField]
		private LocalizedText snsCoinDetailFreeCountText;

		[SerializeField]
		private LocalizedText snsCoinDetailPaymentCountText;
	}
}
