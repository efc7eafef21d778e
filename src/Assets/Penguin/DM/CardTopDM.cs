/*
 * Supplies the card top screen's texts and background. Each title and message is a localized
 * string looked up by key under the "card" group, and the background is a freshly built default
 * BackgroundTheme.
 */
using Penguin.DM.SelmeVelDM;

namespace Penguin.DM
{
	public static class CardTopDM
	{
		public static BackgroundTheme GetBackgroundImageAssetTheme()
		{
			// A new default-constructed theme is returned on each call, so callers never share an
			// instance.
			return new BackgroundTheme();
		}

		public static string GetCardTopTitle()
		{
			// Titles use the odd-numbered EntryPoint keys and messages the next even key, running
			// from 1 and 2 up to 17 and 18.
			return LocaleDM.GetText("card", "ui_View_Card_EntryPoint_1");
		}

		public static string GetCardTopMessage()
		{
			return LocaleDM.GetText("card", "ui_View_Card_EntryPoint_2");
		}

		public static string GetCardDetailTitle()
		{
			return LocaleDM.GetText("card", "ui_View_Card_EntryPoint_3");
		}

		public static string GetCardDetailMessage()
		{
			return LocaleDM.GetText("card", "ui_View_Card_EntryPoint_4");
		}

		public static string GetCardLessonBaseTitle()
		{
			return LocaleDM.GetText("card", "ui_View_Card_EntryPoint_5");
		}

		public static string GetCardLessonBaseMessage()
		{
			return LocaleDM.GetText("card", "ui_View_Card_EntryPoint_6");
		}

		public static string GetCardLessonTitle()
		{
			return LocaleDM.GetText("card", "ui_View_Card_EntryPoint_7");
		}

		public static string GetCardLessonMessage()
		{
			return LocaleDM.GetText("card", "ui_View_Card_EntryPoint_8");
		}

		public static string GetCardSpecialLessonBaseTitle()
		{
			// Special lesson screens keep the same split as regular lessons, into a base pair (9,
			// 10) and a lesson pair (11, 12).
			return LocaleDM.GetText("card", "ui_View_Card_EntryPoint_9");
		}

		public static string GetCardSpecialLessonBaseMessage()
		{
			return LocaleDM.GetText("card", "ui_View_Card_EntryPoint_10");
		}

		public static string GetCardSpecialLessonTitle()
		{
			return LocaleDM.GetText("card", "ui_View_Card_EntryPoint_11");
		}

		public static string GetCardSpecialLessonMessage()
		{
			return LocaleDM.GetText("card", "ui_View_Card_EntryPoint_12");
		}

		public static string GetCardMedalTitle()
		{
			return LocaleDM.GetText("card", "ui_View_Card_EntryPoint_13");
		}

		public static string GetCardMedalMessage()
		{
			return LocaleDM.GetText("card", "ui_View_Card_EntryPoint_14");
		}

		public static string GetCardDeckEditTitle()
		{
			// Deck edit and deck select hold the last numbered pairs, 15 with 16 and 17 with 18.
			return LocaleDM.GetText("card", "ui_View_Card_EntryPoint_15");
		}

		public static string GetCardDeckEditMessage()
		{
			return LocaleDM.GetText("card", "ui_View_Card_EntryPoint_16");
		}

		public static string GetCardDeckSelectTitle()
		{
			return LocaleDM.GetText("card", "ui_View_Card_EntryPoint_17");
		}

		public static string GetCardDeckSelectMessage()
		{
			return LocaleDM.GetText("card", "ui_View_Card_EntryPoint_18");
		}

		public static string GetContentboardTitle()
		{
			// The contentboard pair leaves the numbering and uses named keys, though still in the
			// same "card" group.
			return LocaleDM.GetText("card", "ui_View_Card_GetContentboardTitle");
		}

		public static string GetContentboardMessage()
		{
			return LocaleDM.GetText("card", "ui_View_Card_GetContentboardMessage");
		}
	}
}
