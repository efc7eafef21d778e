/*
 * Maps rows of the m_card table from the SQLite handle in Sqlite.DefaultDb to immutable Row
 * objects. Get returns at most one card by id, and Select lazily yields every card matching a
 * caller-supplied SQL suffix with bound parameters. Each column is checked against its expected
 * SQLite storage type before being read by index. Integers become ints, enums, bools or nullable
 * ints, and text becomes strings. The prepared statement is finalized in a finally block on every
 * exit.
 */
using System;
using System.Collections.Generic;
using SelmeVel;
using Forfeit;

namespace Penguin.DM.Dbapi
{
    public static class CardMaster
    {
        /// <summary>
        /// Immutable snapshot of one m_card row. The fourteen constructor parameters match the
        /// SELECT column order used by Get and Select, and that order must be kept in step across
        /// all of them.
        /// </summary>
        public class Row
        {
            public readonly int Id; // = id
            public readonly int IdolId; // = idol_id
            public readonly int SuitId; // = suit_id
            /// <summary>
            /// Null when the leader_skill_id column is SQL NULL.
            /// </summary>
            public readonly int? LeaderSkillId; // = leader_skill_id
            /// <summary>
            /// Null when the follower_skill_id column is SQL NULL.
            /// </summary>
            public readonly int? FollowerSkillId; // = follower_skill_id
            public readonly CardRarity Rarity; // = rarity
            public readonly LiveAttribute LiveAttribute; // = live_attribute
            public readonly string Name; // = name
            public readonly int? AlbumNo; // = album_no
            /// <summary>
            /// True for any nonzero stored integer.
            /// </summary>
            public readonly bool CanExpend; // = can_expend
            public readonly int ContentFlowId; // = content_flow_id
            public readonly int AddAbilityId; // = add_ability_id
            public readonly string GachaBackgroundAssetPath; // = gacha_background_asset_path
            public readonly long ReleasedAt; // = released_at
            public Row(int id, int idol_id, int suit_id, int? leader_skill_id, int? follower_skill_id, CardRarity rarity, LiveAttribute live_attribute, string name, int? album_no, bool can_expend, int content_flow_id, int add_ability_id, string gacha_background_asset_path, long released_at)
            {
                Id = id;
                IdolId = idol_id;
                SuitId = suit_id;
                LeaderSkillId = leader_skill_id;
                FollowerSkillId = follower_skill_id;
                Rarity = rarity;
                LiveAttribute = live_attribute;
                Name = name;
                AlbumNo = album_no;
                CanExpend = can_expend;
                ContentFlowId = content_flow_id;
                AddAbilityId = add_ability_id;
                GachaBackgroundAssetPath = gacha_background_asset_path;
                ReleasedAt = released_at;
            }
        }
        /// <summary>
        /// Returns the card with the given id, or null when no database handle is set or no row
        /// matches. Throws on a step error, an unexpected column storage type, or a second matching
        /// row.
        /// </summary>
        public static Row Get(int id)
        {
            IntPtr _db = Sqlite.DefaultDb;
            // Returning null here makes a missing database indistinguishable from a missing card.
            if (_db == IntPtr.Zero) { return null; }
            IntPtr _pStmt = IntPtr.Zero, _zTail = IntPtr.Zero;
            Sqlite.Prepare(_db, "SELECT id, idol_id, suit_id, leader_skill_id, follower_skill_id, rarity, live_attribute, name, album_no, can_expend, content_flow_id, add_ability_id, gacha_background_asset_path, released_at FROM m_card WHERE id = ?", out _pStmt, out _zTail);
            try {
                // Parameter index 1 is the single "?" in the WHERE clause.
                Sqlite.BindInt(_pStmt, 1, id);
                int _step = Sqlite3.sqlite3_step(_pStmt);
                // An empty result is not an error; the finally block finalizes the statement
                // before the null return.
                if (_step == Sqlite3.SQLITE_DONE) { return null; }
                // Any other step result becomes an exception carrying the SQLite result code.
                if (_step != Sqlite3.SQLITE_ROW) { throw new System.Exception(string.Format("sqlite3_step error : {0}", _step)); }
                int _c0 = Sqlite3.sqlite3_column_type(_pStmt, 0);
                // Requires INTEGER storage, so a text or real id throws rather than being coerced.
                if (_c0 != Sqlite3.SQLITE_INTEGER) { throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c0)); }
                int _v0 = Sqlite3.sqlite3_column_int(_pStmt, 0);
                int _c1 = Sqlite3.sqlite3_column_type(_pStmt, 1);
                if (_c1 != Sqlite3.SQLITE_INTEGER) { throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c1)); }
                // idol_id and suit_id are required integers stored as-is; this code resolves
                // nothing further from them.
                int _v1 = Sqlite3.sqlite3_column_int(_pStmt, 1);
                int _c2 = Sqlite3.sqlite3_column_type(_pStmt, 2);
                if (_c2 != Sqlite3.SQLITE_INTEGER) { throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c2)); }
                int _v2 = Sqlite3.sqlite3_column_int(_pStmt, 2);
                int _c3 = Sqlite3.sqlite3_column_type(_pStmt, 3);
                int? _v3 = null;
                // NULL leaves the leader skill id null; any storage type other than INTEGER
                // throws.
                if (_c3 != Sqlite3.SQLITE_NULL) {
                    if (_c3 != Sqlite3.SQLITE_INTEGER) { throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c3)); }
                    _v3 = (int)Sqlite3.sqlite3_column_int(_pStmt, 3);
                }
                int _c4 = Sqlite3.sqlite3_column_type(_pStmt, 4);
                int? _v4 = null;
                if (_c4 != Sqlite3.SQLITE_NULL) {
                    if (_c4 != Sqlite3.SQLITE_INTEGER) { throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c4)); }
                    _v4 = (int)Sqlite3.sqlite3_column_int(_pStmt, 4);
                }
                int _c5 = Sqlite3.sqlite3_column_type(_pStmt, 5);
                if (_c5 != Sqlite3.SQLITE_INTEGER) { throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c5)); }
                // Cast without validation: any stored integer becomes a CardRarity value, defined
                // member or not.
                CardRarity _v5 = (CardRarity)(int)Sqlite3.sqlite3_column_int(_pStmt, 5);
                int _c6 = Sqlite3.sqlite3_column_type(_pStmt, 6);
                if (_c6 != Sqlite3.SQLITE_INTEGER) { throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c6)); }
                // Same unchecked cast for the live attribute.
                LiveAttribute _v6 = (LiveAttribute)(int)Sqlite3.sqlite3_column_int(_pStmt, 6);
                int _c7 = Sqlite3.sqlite3_column_type(_pStmt, 7);
                if (_c7 != Sqlite3.SQLITE_TEXT) { throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c7)); }
                // The name must be non-NULL text and goes through Dic.Get before storing, unlike
                // the gacha background path, which is stored as read.
                string _v7 = Dic.Get(Sqlite.ColumnString(_pStmt, 7));
                int _c8 = Sqlite3.sqlite3_column_type(_pStmt, 8);
                int? _v8 = null;
                if (_c8 != Sqlite3.SQLITE_NULL) {
                    if (_c8 != Sqlite3.SQLITE_INTEGER) { throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c8)); }
                    _v8 = (int)Sqlite3.sqlite3_column_int(_pStmt, 8);
                }
                int _c9 = Sqlite3.sqlite3_column_type(_pStmt, 9);
                if (_c9 != Sqlite3.SQLITE_INTEGER) { throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c9)); }
                // Stored 0 gives false; 1, 2 or -1 all give true.
                bool _v9 = Sqlite3.sqlite3_column_int(_pStmt, 9) != 0;
                int _c10 = Sqlite3.sqlite3_column_type(_pStmt, 10);
                if (_c10 != Sqlite3.SQLITE_INTEGER) { throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c10)); }
                int _v10 = Sqlite3.sqlite3_column_int(_pStmt, 10);
                int _c11 = Sqlite3.sqlite3_column_type(_pStmt, 11);
                if (_c11 != Sqlite3.SQLITE_INTEGER) { throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c11)); }
                int _v11 = Sqlite3.sqlite3_column_int(_pStmt, 11);
                int _c12 = Sqlite3.sqlite3_column_type(_pStmt, 12);
                string _v12 = null;
                // The gacha background path may be NULL, giving a null string; otherwise it must
                // be TEXT.
                if (_c12 != Sqlite3.SQLITE_NULL) {
                    if (_c12 != Sqlite3.SQLITE_TEXT) { throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c12)); }
                    _v12 = Sqlite.ColumnString(_pStmt, 12);
                }
                int _c13 = Sqlite3.sqlite3_column_type(_pStmt, 13);
                if (_c13 != Sqlite3.SQLITE_INTEGER) { throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c13)); }
                // Read with the 64-bit accessor so timestamps beyond the int range are not
                // truncated.
                long _v13 = Sqlite3.sqlite3_column_int64(_pStmt, 13);
                // Steps once more after the row has been read; anything but DONE means the id
                // matched several rows.
                _step = Sqlite3.sqlite3_step(_pStmt);
                if (_step != Sqlite3.SQLITE_DONE) { throw new System.Exception(string.Format("multiple rows are selected")); }
                return new Row(_v0, _v1, _v2, _v3, _v4, _v5, _v6, _v7, _v8, _v9, _v10, _v11, _v12, _v13);
            }
            finally {
                // The statement is released whether the method returns a row, returns null or
                // throws.
                Sqlite3.sqlite3_finalize(_pStmt);
            }
        }
        /// <summary>
        /// Builds the query by appending cond after the table name, for example "WHERE idol_id = ?"
        /// with param holding 12, and yields one Row per result row in SQLite's order. The default
        /// "" returns every card. Execution is deferred until the sequence is enumerated.
        /// </summary>
        public static IEnumerable<Row> Select(string cond = "", params object[] param)
        {
            IntPtr _db = Sqlite.DefaultDb;
            // No handle yields an empty sequence instead of throwing.
            if (_db == IntPtr.Zero) { yield break; }
            IntPtr _pStmt =  IntPtr.Zero, _zTail = IntPtr.Zero;
            Sqlite.Prepare(_db, "SELECT id, idol_id, suit_id, leader_skill_id, follower_skill_id, rarity, live_attribute, name, album_no, can_expend, content_flow_id, add_ability_id, gacha_background_asset_path, released_at FROM m_card " + cond, out _pStmt, out _zTail);
            try {
                // param values are bound to cond's placeholders in the order given.
                Sqlite.Bind(_pStmt, param);
                for (;;) {
                    int _step = Sqlite3.sqlite3_step(_pStmt);
                    // DONE ends the loop normally, leading to the finally block.
                    if (_step == Sqlite3.SQLITE_DONE) { break; }
                    // A step error throws mid-enumeration, so the caller may already have consumed
                    // some rows.
                    if (_step != Sqlite3.SQLITE_ROW) { throw new System.Exception(string.Format("sqlite3_step error : {0}", _step)); }
                    int _c0 = Sqlite3.sqlite3_column_type(_pStmt, 0);
                    if (_c0 != Sqlite3.SQLITE_INTEGER) { throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c0)); }
                    int _v0 = Sqlite3.sqlite3_column_int(_pStmt, 0);
                    int _c1 = Sqlite3.sqlite3_column_type(_pStmt, 1);
                    if (_c1 != Sqlite3.SQLITE_INTEGER) { throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c1)); }
                    int _v1 = Sqlite3.sqlite3_column_int(_pStmt, 1);
                    int _c2 = Sqlite3.sqlite3_column_type(_pStmt, 2);
                    if (_c2 != Sqlite3.SQLITE_INTEGER) { throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c2)); }
                    int _v2 = Sqlite3.sqlite3_column_int(_pStmt, 2);
                    int _c3 = Sqlite3.sqlite3_column_type(_pStmt, 3);
                    int? _v3 = null;
                    if (_c3 != Sqlite3.SQLITE_NULL) {
                        if (_c3 != Sqlite3.SQLITE_INTEGER) { throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c3)); }
                        _v3 = (int)Sqlite3.sqlite3_column_int(_pStmt, 3);
                    }
                    int _c4 = Sqlite3.sqlite3_column_type(_pStmt, 4);
                    int? _v4 = null;
                    if (_c4 != Sqlite3.SQLITE_NULL) {
                        if (_c4 != Sqlite3.SQLITE_INTEGER) { throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c4)); }
                        _v4 = (int)Sqlite3.sqlite3_column_int(_pStmt, 4);
                    }
                    int _c5 = Sqlite3.sqlite3_column_type(_pStmt, 5);
                    if (_c5 != Sqlite3.SQLITE_INTEGER) { throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c5)); }
                    CardRarity _v5 = (CardRarity)(int)Sqlite3.sqlite3_column_int(_pStmt, 5);
                    int _c6 = Sqlite3.sqlite3_column_type(_pStmt, 6);
                    if (_c6 != Sqlite3.SQLITE_INTEGER) { throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c6)); }
                    LiveAttribute _v6 = (LiveAttribute)(int)Sqlite3.sqlite3_column_int(_pStmt, 6);
                    int _c7 = Sqlite3.sqlite3_column_type(_pStmt, 7);
                    if (_c7 != Sqlite3.SQLITE_TEXT) { throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c7)); }
                    // Same rule as in Get: non-NULL text is required and goes through Dic.Get.
                    string _v7 = Dic.Get(Sqlite.ColumnString(_pStmt, 7));
                    int _c8 = Sqlite3.sqlite3_column_type(_pStmt, 8);
                    int? _v8 = null;
                    if (_c8 != Sqlite3.SQLITE_NULL) {
                        if (_c8 != Sqlite3.SQLITE_INTEGER) { throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c8)); }
                        _v8 = (int)Sqlite3.sqlite3_column_int(_pStmt, 8);
                    }
                    int _c9 = Sqlite3.sqlite3_column_type(_pStmt, 9);
                    if (_c9 != Sqlite3.SQLITE_INTEGER) { throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c9)); }
                    // Any nonzero value maps to true.
                    bool _v9 = Sqlite3.sqlite3_column_int(_pStmt, 9) != 0;
                    int _c10 = Sqlite3.sqlite3_column_type(_pStmt, 10);
                    if (_c10 != Sqlite3.SQLITE_INTEGER) { throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c10)); }
                    int _v10 = Sqlite3.sqlite3_column_int(_pStmt, 10);
                    int _c11 = Sqlite3.sqlite3_column_type(_pStmt, 11);
                    if (_c11 != Sqlite3.SQLITE_INTEGER) { throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c11)); }
                    int _v11 = Sqlite3.sqlite3_column_int(_pStmt, 11);
                    int _c12 = Sqlite3.sqlite3_column_type(_pStmt, 12);
                    string _v12 = null;
                    if (_c12 != Sqlite3.SQLITE_NULL) {
                        if (_c12 != Sqlite3.SQLITE_TEXT) { throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c12)); }
                        _v12 = Sqlite.ColumnString(_pStmt, 12);
                    }
                    int _c13 = Sqlite3.sqlite3_column_type(_pStmt, 13);
                    if (_c13 != Sqlite3.SQLITE_INTEGER) { throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c13)); }
                    long _v13 = Sqlite3.sqlite3_column_int64(_pStmt, 13);
                    // Control returns to the caller here with the statement still open; the next
                    // MoveNext resumes with another step.
                    yield return new Row(_v0, _v1, _v2, _v3, _v4, _v5, _v6, _v7, _v8, _v9, _v10, _v11, _v12, _v13);
                }
            }
            finally {
                // Finalizes when enumeration completes, throws, or is disposed early, as foreach
                // does on break.
                Sqlite3.sqlite3_finalize(_pStmt);
            }
        }
    }
}
