// Stands in for the NovelKit localizer: resolves a scenario text; texts written as "{key}" are looked up in
// the table given to it, any other text is shown as written.
using System.Collections.Generic;

namespace Jigbox.NovelKit
{
    public class AdvLocalizer
    {
        private readonly Dictionary<string, string> table = new Dictionary<string, string>();

        public void Set(string key, string text)
        {
            this.table[key] = text;
        }

        public string Resolve(string text)
        {
            if (text != null && text.Length > 2 && text[0] == '{' && text[text.Length - 1] == '}')
            {
                string resolved;
                if (this.table.TryGetValue(text.Substring(1, text.Length - 2), out resolved))
                {
                    return resolved;
                }
            }
            return text;
        }
    }
}
