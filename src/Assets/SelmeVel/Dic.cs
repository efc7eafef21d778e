/*
 * Looks up localized dictionary text in SQLite and expands the custom "<pe:" tags in it. The
 * expansion uses the templates from CustomTagMaster.
 */
using UnityEngine;
using System.Runtime.InteropServices;
using Forfeit;
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Linq;
using Jackpot;
using Penguin.View;
using System.Collections;
using Penguin;
using Penguin.DM.Dbapi;

namespace SelmeVel
{
    public static class Dic
    {
        public static string Get(string dic_id)
        {
            // The id has the form "tag.id", such as "shop.title", which becomes GetText("shop",
            // "title"). Parts after the second dot are ignored, and an id with no dot throws
            // IndexOutOfRangeException.
            string[] id = dic_id.Split('.');
            return GetText(id[0], id[1]);
        }

        /// <summary>
        /// Returns null when the database is unknown or when no row matches. It throws when the
        /// column is not text or when more than one row matches.
        /// </summary>
        public static string GetText(string tag, string id)
        {
            IntPtr db = Sqlite.GetDb(tag);
            if (db == IntPtr.Zero)
            {
                return null;
            }
            IntPtr stmt = IntPtr.Zero;
            IntPtr szTail = IntPtr.Zero;
            Sqlite.Prepare(db, "SELECT message FROM m_dictionary WHERE id = ?", out stmt, out szTail);
            try
            {
                Sqlite.BindString(stmt, 1, id);
                int rc = Sqlite3.sqlite3_step(stmt);

                if (rc == Sqlite3.SQLITE_DONE)
                {
                    return null;
                }
                else if (rc != Sqlite3.SQLITE_ROW)
                {
                    throw new Exception(string.Format("sqlite3_step error : {0}", rc));
                }

                int type = Sqlite3.sqlite3_column_type(stmt, 0);
                if (type != Sqlite3.SQLITE_TEXT)
                {
                    throw new Exception(string.Format("sqlite3_column_type error: {0}", type));
                }
                string data = Marshal.PtrToStringAnsi(Sqlite3.sqlite3_column_text(stmt, 0));

                // A second step must report DONE, which proves the id is unique.
                int rc2 = Sqlite3.sqlite3_step(stmt);
                if (rc2 != Sqlite3.SQLITE_DONE)
                {
                    throw new Exception("multiple rows are selected");
                }

                return Parse(data);
            }
            finally
            {
                // The finally block finalizes the statement on every path, including the early
                // null return and the throws.
                Sqlite3.sqlite3_finalize(stmt);
            }
        }
 
        static string Parse(string text)
        {
            // Text without any "<pe:" marker is returned unchanged, which skips the master table
            // query.
            if (text == null || text.IndexOf("<pe:") == -1)
            {
                return text;
            }
            var masters = CustomTagMaster.Select(string.Empty);
            var b = Parse(new StringBuilder(text), masters);
            return b.ToString();
        }

        /// <summary>
        /// Each pass finds one tag name and replaces every occurrence of it, then recurses until no
        /// tag remains. For example, "&lt;pe:b&gt;x&lt;/pe:b&gt;" has both of its tags replaced
        /// with the row's StartTag and CloseTag.
        /// </summary>
        static StringBuilder Parse(StringBuilder text, IEnumerable<CustomTagMaster.Row> masters)
        {
            var matchPattern = ".*(?<tag><pe:[a-zA-z0-9-_]*(>|/>| />)).*";
            var m = Regex.Match(text.ToString(), matchPattern);
            if (m.Success)
            {
                var tag = m.Groups["tag"].ToString();
                var tagname = Regex.Match(tag, ".*<pe:(?<tagname>[a-zA-z0-9-_]*)(>|/>| />).*").Groups["tagname"].ToString();
                var master = masters.FirstOrDefault(a => a.TagName == tagname);
                // An unknown tag name stops the expansion, so that tag and any tags still
                // unprocessed stay in the text as they are.
                if (master == null)
                {
                    PeLogger.Error("該当するタグの定義がありません。タグ名:[{0}] text:[{1}]", tagname, text);
                    return text;
                }
                if (tag.EndsWith("/>"))
                {
                    string space = string.Empty;
                    // Only the spelling that was matched, either "/>" or " />", is replaced for
                    // self-closing tags.
                    if (tag.EndsWith(" />"))
                    {
                        space = " ";
                    }

                    var replaceTarget = string.Format("<pe:{0}{1}{2}", tagname, space, "/>");
                    text.Replace(replaceTarget, master.EmptyElementTagText);
                }
                else
                {
                    var startTarget = string.Format("<pe:{0}>", tagname);
                    var endTarget = string.Format("</pe:{0}>", tagname);
                    text.Replace(startTarget, master.StartTag);
                    text.Replace(endTarget, master.CloseTag);
                }
                return Parse(text, masters);
            }
            return text;
        }
    }
}
