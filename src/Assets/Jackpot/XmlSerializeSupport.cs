using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml.Linq;

namespace Jackpot
{
    /// <summary>
    ///     辞書 (キー → 基本型の値) と XML のバイト列の相互変換
    /// </summary>
    public static class XmlSerializeSupport
    {
        public static byte[] ToXml(IDictionary<string, object> dictionary)
        {
            var root = new XElement("dictionary");
            foreach (var pair in dictionary)
            {
                var item = new XElement("item", new XAttribute("key", pair.Key));
                if (pair.Value != null)
                {
                    item.Add(new XAttribute("type", pair.Value.GetType().FullName));
                    item.Value = Convert.ToString(pair.Value, CultureInfo.InvariantCulture);
                }
                root.Add(item);
            }
            return Encoding.UTF8.GetBytes(root.ToString(SaveOptions.DisableFormatting));
        }

        public static void WriteFromXml(IDictionary<string, object> dictionary, byte[] xml)
        {
            XElement root;
            using (var stream = new MemoryStream(xml))
            {
                root = XElement.Load(stream);
            }
            foreach (var item in root.Elements("item"))
            {
                var key = (string)item.Attribute("key");
                var type = (string)item.Attribute("type");
                dictionary[key] = type == null ? null : Convert.ChangeType(item.Value, Type.GetType(type), CultureInfo.InvariantCulture);
            }
        }
    }
}
