/*
 * Resolves localized text by tag and id and always reports "ja" as the language code; the "lt" tag
 * checks embedded text first, and every other lookup goes to SelmeVel.Dic.
 */
using System;
using UnityEngine;


namespace Penguin.DM
{
	public static class LocaleDM
	{
		public static string GetLanguageCode()
		{
			return "ja";
		}




		public static string GetText(string tag, string id)
		{
			if (tag == "lt")
			{
				var embeddedText = Penguin.DM.SelmeVelDM.EmbeddedTextDM.GetEmbeddedText(id);

				if (embeddedText != null)
				{
					return embeddedText;
				}
			}

			return SelmeVel.Dic.GetText(tag, id);
		}

		public static string GetText(string tag, string id, params object[] args)
		{
			var format = GetText(tag, id);
			return format != null ? string.Format(format, args) : null;
		}

		public static string GetText(string dic_id, params object[] args)
		{
			// dic_id must have the form "tag.id"; without a dot, pair[1] throws
			// IndexOutOfRangeException.
			var pair = dic_id.Split('.');
			return GetText(pair[0], pair[1], args);
		}
	}
}
