using System;
using System.Collections.Generic;
using System.Text;

namespace Jackpot.Network
{
	/// <summary>
	/// URLのクエリ文字列のパラメータ (名前ごとに複数の値)
	/// </summary>
	public class QueryParameter
	{
		private readonly Dictionary<string, List<string>> parameters = new Dictionary<string, List<string>>();

		public static Dictionary<string, List<string>> ParseQuery(string query)
		{
			var ret = new Dictionary<string, List<string>>();
			foreach (var pair in query.TrimStart('?').Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
			{
				var i = pair.IndexOf('=');
				var name = Uri.UnescapeDataString(i < 0 ? pair : pair.Substring(0, i));
				var value = i < 0 ? string.Empty : Uri.UnescapeDataString(pair.Substring(i + 1).Replace('+', ' '));
				if (!ret.ContainsKey(name))
				{
					ret[name] = new List<string>();
				}
				ret[name].Add(value);
			}
			return ret;
		}

		public void AddParam(string name, string value, params string[] moreValues)
		{
			Add(name, value);
			if (moreValues == null)
			{
				return;
			}
			foreach (var v in moreValues)
			{
				Add(name, v);
			}
		}

		public void AddParam(Dictionary<string, string> dict)
		{
			foreach (var kv in dict)
			{
				Add(kv.Key, kv.Value);
			}
		}

		public void AddParam(Dictionary<string, List<string>> dict)
		{
			foreach (var kv in dict)
			{
				foreach (var v in kv.Value)
				{
					Add(kv.Key, v);
				}
			}
		}

		public string GetParam(string name)
		{
			return parameters.ContainsKey(name) ? parameters[name][0] : string.Empty;
		}

		public List<string> GetParams(string name)
		{
			return parameters.ContainsKey(name) ? new List<string>(parameters[name]) : new List<string>();
		}

		public Dictionary<string, List<string>> GetAllParams()
		{
			return new Dictionary<string, List<string>>(parameters);
		}

		public bool IsEmpty()
		{
			return parameters.Count == 0;
		}

		/// <summary>"?a=1&amp;b=2" の形にする</summary>
		public string ToQuery()
		{
			var builder = new StringBuilder();
			foreach (var kv in parameters)
			{
				foreach (var v in kv.Value)
				{
					builder.Append(builder.Length == 0 ? '?' : '&');
					builder.Append(Uri.EscapeDataString(kv.Key)).Append('=').Append(Uri.EscapeDataString(v));
				}
			}
			return builder.ToString();
		}

		private void Add(string name, string value)
		{
			if (!parameters.ContainsKey(name))
			{
				parameters[name] = new List<string>();
			}
			parameters[name].Add(value);
		}
	}
}
