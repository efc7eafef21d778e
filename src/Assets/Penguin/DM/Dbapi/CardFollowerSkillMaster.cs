/*
 * Reads the m_card_follower_skill table into Row objects whose fields cannot change; its rows are
 * keyed by the pair of id and skill_level. Get binds both key values and returns the one matching
 * row or null. Select streams all rows chosen by a SQL tail the caller supplies. Each column's
 * storage type is checked before it is read: columns 0 to 4 are integers, and description is text
 * passed through Dic.Get. The statement is finalized in a finally block on every exit.
 */
using System;
using System.Collections.Generic;
using SelmeVel;

namespace Penguin.DM.Dbapi
{
    public static class CardFollowerSkillMaster
    {
        /// <summary>
        /// One row for one id at one skill level; its fields are readonly and filled only by the
        /// constructor, in the same order as the SELECT columns.
        /// </summary>
        public class Row
        {
            public readonly int Id;
            public readonly int SkillLevel;
            public readonly int Exp;
            public readonly SkillEffectType EffectType;
            public readonly int EffectValue;
            public readonly string Description;

            public Row(int id, int skill_level, int exp, SkillEffectType effect_type, int effect_value, string description)
            {
                Id = id;
                SkillLevel = skill_level;
                Exp = exp;
                EffectType = effect_type;
                EffectValue = effect_value;
                Description = description;
            }
        }

        /// <summary>
        /// Both key parts must match. Returns null when no database is open or no row has this id
        /// at this skill_level, and throws if more than one does.
        /// </summary>
        public static Row Get(int id, int skill_level)
        {
            IntPtr _db = Sqlite.DefaultDb;
            
            if (_db == System.IntPtr.Zero)
                return null;

            System.IntPtr _pStmt = System.IntPtr.Zero;
            System.IntPtr _zTail = System.IntPtr.Zero;

            Sqlite.Prepare(_db, "SELECT id, skill_level, exp, effect_type, effect_value, description FROM m_card_follower_skill WHERE id = ? AND skill_level = ?", out _pStmt, out _zTail);
            try
            {
                Sqlite.BindInt(_pStmt, 1, id);
                // skill_level goes to the second placeholder, matching "AND skill_level = ?" in
                // the query text.
                Sqlite.BindInt(_pStmt, 2, skill_level);

                int _step = Forfeit.Sqlite3.sqlite3_step(_pStmt);
                // 101 is SQLITE_DONE, meaning no row matched the pair.
                if (_step == 101)
                    return null;
                
                if (_step != 100)
                    throw new System.Exception(string.Format("sqlite3_step error : {0}", _step));

                int _c0 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 0);

                if (_c0 != 1)
                    throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c0));

                int _v0 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 0);

                int _c1 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 1);

                // Like every integer column here, skill_level must have type 1 (SQLITE_INTEGER); a
                // NULL value throws.
                if (_c1 != 1)
                    throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c1));

                int _v1 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 1);

                int _c2 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 2);

                if (_c2 != 1)
                    throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c2));

                int _v2 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 2);

                int _c3 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 3);

                if (_c3 != 1)
                    throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c3));

                // effect_type is stored as a plain integer and cast to SkillEffectType without
                // checking that it is a defined member.
                SkillEffectType _v3 = (SkillEffectType)Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 3);

                int _c4 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 4);

                if (_c4 != 1)
                    throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c4));

                int _v4 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 4);

                int _c5 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 5);

                if (_c5 != 3)
                    throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c5));

                // Only description is text. It is checked for type 3 (SQLITE_TEXT), passed through
                // Dic.Get, and that result is kept.
                string _v5 = Dic.Get(Sqlite.ColumnString(_pStmt, 5));

                _step = Forfeit.Sqlite3.sqlite3_step(_pStmt);

                // A further row for the same id and skill_level, or any step result other than
                // 101, throws here.
                if (_step != 101)
                    throw new System.Exception("multiple rows are selected");

                return new Row(_v0, _v1, _v2, _v3, _v4, _v5);
            }
            finally
            {
                // Releases the statement on the null return, on success, and on every exception.
                Forfeit.Sqlite3.sqlite3_finalize(_pStmt);
            }
        }

        /// <summary>
        /// Runs lazily once enumerated, and with no database the sequence is empty. For example,
        /// Select("WHERE id = ? ORDER BY skill_level", 7) appends that tail after the table name
        /// and hands {7} to Sqlite.Bind.
        /// </summary>
        public static IEnumerable<Row> Select(string cond, params object[] param)
        {
            IntPtr _db = Sqlite.DefaultDb;
            
            if (_db == System.IntPtr.Zero)
                yield break;

            System.IntPtr _pStmt = IntPtr.Zero;
            System.IntPtr _zTail = IntPtr.Zero;

            Sqlite.Prepare(_db, "SELECT id, skill_level, exp, effect_type, effect_value, description FROM m_card_follower_skill " + cond, out _pStmt, out _zTail);
            try
            {
                Sqlite.Bind(_pStmt, param);

                int _step;

                while (true)
                {
                    _step = Forfeit.Sqlite3.sqlite3_step(_pStmt);

                    // SQLITE_DONE ends the sequence; rows already yielded stay with the caller
                    // even if a later step throws.
                    if (_step == 101)
                        yield break;
                    
                    if (_step != 100)
                        throw new System.Exception(string.Format("sqlite3_step error : {0}", _step));

                    int _c0 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 0);

                    if (_c0 != 1)
                        throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c0));

                    int _v0 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 0);

                    int _c1 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 1);

                    if (_c1 != 1)
                        throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c1));

                    int _v1 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 1);

                    int _c2 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 2);

                    if (_c2 != 1)
                        throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c2));

                    int _v2 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 2);

                    int _c3 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 3);

                    if (_c3 != 1)
                        throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c3));

                    SkillEffectType _v3 = (SkillEffectType)Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 3);

                    int _c4 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 4);

                    if (_c4 != 1)
                        throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c4));

                    int _v4 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 4);

                    int _c5 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 5);

                    if (_c5 != 3)
                        throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c5));

                    string _v5 = Dic.Get(Sqlite.ColumnString(_pStmt, 5));

                    yield return new Row(_v0, _v1, _v2, _v3, _v4, _v5);
                }
            }
            finally
            {
                // Runs when the loop completes, when an exception escapes, or when the enumerator
                // is disposed before the end.
                Forfeit.Sqlite3.sqlite3_finalize(_pStmt);
            }
        }
    }
}
