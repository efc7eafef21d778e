/*
 * Reads rows of the m_background_image table from the SQLite handle in Sqlite.DefaultDb into
 * immutable Row objects. Get looks up one row by id, and Select streams every row that matches an
 * optional SQL suffix. Both prepare a statement, step it, and check each column's storage type
 * before reading it by index. Both finalize the statement in a finally block. With no database
 * handle they return null or an empty sequence, and they throw on a step error or an unexpected
 * column type.
 */
using System;
using System.Collections.Generic;
using SelmeVel;
using Forfeit;

namespace Penguin.DM.Dbapi
{
    public static class BackgroundImageMaster
    {
        /// <summary>
        /// Immutable copy of one m_background_image row. Constructor parameters follow the SELECT
        /// column order, so a column added here must go in the same position in both queries and
        /// both index-based read sequences.
        /// </summary>
        public class Row
        {
            public readonly int Id; // = id
            public readonly BackgroundImageType Type; // = type
            public readonly string Name; // = name
            public readonly string Hint; // = hint
            public readonly string BackgroundAssetPath; // = background_asset_path
            public readonly string ThumbnailAssetPath; // = thumbnail_asset_path
            public readonly int DisplayPriority; // = display_priority
            public readonly StoryType? StoryType; // = story_type
            public readonly int? StoryId; // = story_id
            public readonly long ReleasedAt; // = released_at
            public Row(int id, BackgroundImageType type, string name, string hint, string background_asset_path, string thumbnail_asset_path, int display_priority, StoryType? story_type, int? story_id, long released_at)
            {
                Id = id;
                Type = type;
                Name = name;
                Hint = hint;
                BackgroundAssetPath = background_asset_path;
                ThumbnailAssetPath = thumbnail_asset_path;
                DisplayPriority = display_priority;
                StoryType = story_type;
                StoryId = story_id;
                ReleasedAt = released_at;
            }
        }
        /// <summary>
        /// Returns the row whose id matches, or null when no database handle is set or no row
        /// matches. Throws when stepping fails, when a column has the wrong storage type, or when
        /// more than one row has the id.
        /// </summary>
        public static Row Get(int id)
        {
            IntPtr _db = Sqlite.DefaultDb;
            // A zero handle gives the same null as an unknown id, so callers cannot tell the two
            // apart.
            if (_db == IntPtr.Zero) { return null; }
            IntPtr _pStmt = IntPtr.Zero, _zTail = IntPtr.Zero;
            Sqlite.Prepare(_db, "SELECT id, type, name, hint, background_asset_path, thumbnail_asset_path, display_priority, story_type, story_id, released_at FROM m_background_image WHERE id = ?", out _pStmt, out _zTail);
            try {
                // Fills the single "?" placeholder; SQLite parameter indexes start at 1.
                Sqlite.BindInt(_pStmt, 1, id);
                int _step = Sqlite3.sqlite3_step(_pStmt);
                // No row on the first step means the id is absent; the finally block still
                // finalizes the statement before the null is returned.
                if (_step == Sqlite3.SQLITE_DONE) { return null; }
                // Any other code, such as a busy or error result, becomes an exception carrying
                // the numeric code.
                if (_step != Sqlite3.SQLITE_ROW) { throw new System.Exception(string.Format("sqlite3_step error : {0}", _step)); }
                int _c0 = Sqlite3.sqlite3_column_type(_pStmt, 0);
                // The type check is strict: an id stored as the text '5' throws here instead of
                // being converted silently by sqlite3_column_int.
                if (_c0 != Sqlite3.SQLITE_INTEGER) { throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c0)); }
                int _v0 = Sqlite3.sqlite3_column_int(_pStmt, 0);
                int _c1 = Sqlite3.sqlite3_column_type(_pStmt, 1);
                if (_c1 != Sqlite3.SQLITE_INTEGER) { throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c1)); }
                // The integer is cast without a range check, so a stored 99 becomes a
                // BackgroundImageType value even if no member has that number.
                BackgroundImageType _v1 = (BackgroundImageType)(int)Sqlite3.sqlite3_column_int(_pStmt, 1);
                int _c2 = Sqlite3.sqlite3_column_type(_pStmt, 2);
                if (_c2 != Sqlite3.SQLITE_TEXT) { throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c2)); }
                // Name and hint must be non-NULL text and are passed through Dic.Get before
                // storing; the asset path columns below are stored as read.
                string _v2 = Dic.Get(Sqlite.ColumnString(_pStmt, 2));
                int _c3 = Sqlite3.sqlite3_column_type(_pStmt, 3);
                if (_c3 != Sqlite3.SQLITE_TEXT) { throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c3)); }
                string _v3 = Dic.Get(Sqlite.ColumnString(_pStmt, 3));
                int _c4 = Sqlite3.sqlite3_column_type(_pStmt, 4);
                string _v4 = null;
                // Nullable column pattern: SQL NULL leaves the value null, TEXT is read, and any
                // other storage type throws.
                if (_c4 != Sqlite3.SQLITE_NULL) {
                    if (_c4 != Sqlite3.SQLITE_TEXT) { throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c4)); }
                    _v4 = Sqlite.ColumnString(_pStmt, 4);
                }
                int _c5 = Sqlite3.sqlite3_column_type(_pStmt, 5);
                string _v5 = null;
                if (_c5 != Sqlite3.SQLITE_NULL) {
                    if (_c5 != Sqlite3.SQLITE_TEXT) { throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c5)); }
                    _v5 = Sqlite.ColumnString(_pStmt, 5);
                }
                int _c6 = Sqlite3.sqlite3_column_type(_pStmt, 6);
                if (_c6 != Sqlite3.SQLITE_INTEGER) { throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c6)); }
                int _v6 = Sqlite3.sqlite3_column_int(_pStmt, 6);
                int _c7 = Sqlite3.sqlite3_column_type(_pStmt, 7);
                StoryType? _v7 = null;
                // A NULL story_type gives a null StoryType, and any other integer is cast without
                // a range check.
                if (_c7 != Sqlite3.SQLITE_NULL) {
                    if (_c7 != Sqlite3.SQLITE_INTEGER) { throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c7)); }
                    _v7 = (StoryType)(int)Sqlite3.sqlite3_column_int(_pStmt, 7);
                }
                int _c8 = Sqlite3.sqlite3_column_type(_pStmt, 8);
                int? _v8 = null;
                if (_c8 != Sqlite3.SQLITE_NULL) {
                    if (_c8 != Sqlite3.SQLITE_INTEGER) { throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c8)); }
                    _v8 = (int)Sqlite3.sqlite3_column_int(_pStmt, 8);
                }
                int _c9 = Sqlite3.sqlite3_column_type(_pStmt, 9);
                if (_c9 != Sqlite3.SQLITE_INTEGER) { throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c9)); }
                // Read as 64-bit so values outside the int range keep their full width instead of
                // being cut to 32 bits.
                long _v9 = Sqlite3.sqlite3_column_int64(_pStmt, 9);
                // A second step that yields another row means the id is not unique; the method
                // throws rather than keep the first row it has already read.
                _step = Sqlite3.sqlite3_step(_pStmt);
                if (_step != Sqlite3.SQLITE_DONE) { throw new System.Exception(string.Format("multiple rows are selected")); }
                return new Row(_v0, _v1, _v2, _v3, _v4, _v5, _v6, _v7, _v8, _v9);
            }
            finally {
                // Runs on every exit path: the null return, any thrown exception, and the normal
                // return.
                Sqlite3.sqlite3_finalize(_pStmt);
            }
        }
        /// <summary>
        /// Appends cond verbatim after the table name, for example "WHERE type = ? ORDER BY
        /// display_priority", and param supplies values for its placeholders. The default ""
        /// selects the whole table. Being an iterator, it does nothing until enumeration begins.
        /// </summary>
        public static IEnumerable<Row> Select(string cond = "", params object[] param)
        {
            IntPtr _db = Sqlite.DefaultDb;
            // Without a database handle the sequence is simply empty.
            if (_db == IntPtr.Zero) { yield break; }
            IntPtr _pStmt =  IntPtr.Zero, _zTail = IntPtr.Zero;
            Sqlite.Prepare(_db, "SELECT id, type, name, hint, background_asset_path, thumbnail_asset_path, display_priority, story_type, story_id, released_at FROM m_background_image " + cond, out _pStmt, out _zTail);
            try {
                // Binds param in order to the placeholders written in cond.
                Sqlite.Bind(_pStmt, param);
                for (;;) {
                    int _step = Sqlite3.sqlite3_step(_pStmt);
                    if (_step == Sqlite3.SQLITE_DONE) { break; }
                    // A failure here surfaces during enumeration, after earlier rows have already
                    // been yielded to the caller.
                    if (_step != Sqlite3.SQLITE_ROW) { throw new System.Exception(string.Format("sqlite3_step error : {0}", _step)); }
                    int _c0 = Sqlite3.sqlite3_column_type(_pStmt, 0);
                    if (_c0 != Sqlite3.SQLITE_INTEGER) { throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c0)); }
                    int _v0 = Sqlite3.sqlite3_column_int(_pStmt, 0);
                    int _c1 = Sqlite3.sqlite3_column_type(_pStmt, 1);
                    if (_c1 != Sqlite3.SQLITE_INTEGER) { throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c1)); }
                    BackgroundImageType _v1 = (BackgroundImageType)(int)Sqlite3.sqlite3_column_int(_pStmt, 1);
                    int _c2 = Sqlite3.sqlite3_column_type(_pStmt, 2);
                    if (_c2 != Sqlite3.SQLITE_TEXT) { throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c2)); }
                    string _v2 = Dic.Get(Sqlite.ColumnString(_pStmt, 2));
                    int _c3 = Sqlite3.sqlite3_column_type(_pStmt, 3);
                    if (_c3 != Sqlite3.SQLITE_TEXT) { throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c3)); }
                    string _v3 = Dic.Get(Sqlite.ColumnString(_pStmt, 3));
                    int _c4 = Sqlite3.sqlite3_column_type(_pStmt, 4);
                    string _v4 = null;
                    if (_c4 != Sqlite3.SQLITE_NULL) {
                        if (_c4 != Sqlite3.SQLITE_TEXT) { throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c4)); }
                        _v4 = Sqlite.ColumnString(_pStmt, 4);
                    }
                    int _c5 = Sqlite3.sqlite3_column_type(_pStmt, 5);
                    string _v5 = null;
                    if (_c5 != Sqlite3.SQLITE_NULL) {
                        if (_c5 != Sqlite3.SQLITE_TEXT) { throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c5)); }
                        _v5 = Sqlite.ColumnString(_pStmt, 5);
                    }
                    int _c6 = Sqlite3.sqlite3_column_type(_pStmt, 6);
                    if (_c6 != Sqlite3.SQLITE_INTEGER) { throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c6)); }
                    int _v6 = Sqlite3.sqlite3_column_int(_pStmt, 6);
                    int _c7 = Sqlite3.sqlite3_column_type(_pStmt, 7);
                    StoryType? _v7 = null;
                    if (_c7 != Sqlite3.SQLITE_NULL) {
                        if (_c7 != Sqlite3.SQLITE_INTEGER) { throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c7)); }
                        _v7 = (StoryType)(int)Sqlite3.sqlite3_column_int(_pStmt, 7);
                    }
                    int _c8 = Sqlite3.sqlite3_column_type(_pStmt, 8);
                    int? _v8 = null;
                    if (_c8 != Sqlite3.SQLITE_NULL) {
                        if (_c8 != Sqlite3.SQLITE_INTEGER) { throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c8)); }
                        _v8 = (int)Sqlite3.sqlite3_column_int(_pStmt, 8);
                    }
                    int _c9 = Sqlite3.sqlite3_column_type(_pStmt, 9);
                    if (_c9 != Sqlite3.SQLITE_INTEGER) { throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c9)); }
                    long _v9 = Sqlite3.sqlite3_column_int64(_pStmt, 9);
                    // The statement stays open between yields; each Row is built fresh from the
                    // current result row.
                    yield return new Row(_v0, _v1, _v2, _v3, _v4, _v5, _v6, _v7, _v8, _v9);
                }
            }
            finally {
                // Runs when the loop ends, when an exception escapes, or when the enumerator is
                // disposed early, as foreach does on break.
                Sqlite3.sqlite3_finalize(_pStmt);
            }
        }
    }
}
