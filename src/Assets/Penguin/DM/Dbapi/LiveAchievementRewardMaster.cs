/*
 * Reads reward rows for live achievements from the m_live_achievement_reward table of the default
 * SQLite database into immutable Row objects. Get looks up one row by the three-part key of reward
 * id, type and stage. It returns null when nothing matches and throws when more than one row does.
 * Select streams every row matched by a caller-supplied SQL tail. Both prepare a statement on
 * Sqlite.DefaultDb, step through results with the SQLite C API, check each column's storage type
 * before reading it, and finalize the statement in a finally block. Columns are read by position,
 * so the SELECT list order must match the index used for each read.
 */
using System;
using SelmeVel;
using Forfeit;
using System.Collections.Generic;

namespace Penguin.DM.Dbapi {
    public static class LiveAchievementRewardMaster {
        /// <summary>
        /// One record of the table, with fields in the same order as the SELECT column list and the
        /// constructor parameters; all fields are readonly, so a Row does not change after
        /// construction.
        /// </summary>
        public class Row {
            public readonly int UniqueId;
            public readonly int AchievementRewardId;
            public readonly LiveAchievementType Type;
            public readonly LiveAchievementStage Stage;
            public readonly ItemType ItemType;
            /// <summary>
            /// Null when item_id holds SQL NULL; any other storage type besides INTEGER makes the
            /// readers throw instead.
            /// </summary>
            public readonly int? ItemId;
            public readonly int? ItemGrade;
            public readonly int ItemAmount;
            public Row(int unique_id, int achievement_reward_id, LiveAchievementType type, LiveAchievementStage stage, ItemType item_type, int? item_id, int? item_grade, int item_amount) {
                UniqueId = unique_id;
                AchievementRewardId = achievement_reward_id;
                Type = type;
                Stage = stage;
                ItemType = item_type;
                ItemId = item_id;
                ItemGrade = item_grade;
                ItemAmount = item_amount;
            }
        }
        /// <summary>
        /// Returns the single row whose achievement_reward_id, type and stage all equal the
        /// arguments, or null if the database is not open or no row matches. The enums are bound as
        /// their underlying int values, so a stored type of 2 matches only the enum member whose
        /// value is 2.
        /// </summary>
        public static Row Get(int achievement_reward_id, LiveAchievementType type, LiveAchievementStage stage) {
            // A zero handle means no default database is available; returning null here makes this
            // case look the same to callers as a missing row.
            IntPtr _db = Sqlite.DefaultDb;
            if (_db == IntPtr.Zero) {
                return null;
            }
            IntPtr _pStmt = IntPtr.Zero;
            IntPtr _zTail = IntPtr.Zero;
            const string _SQL = "SELECT unique_id, achievement_reward_id, type, stage, item_type, item_id, item_grade, item_amount FROM m_live_achievement_reward WHERE achievement_reward_id = ? AND type = ? AND stage = ?";
            Sqlite.Prepare(_db, _SQL, out _pStmt, out _zTail);
            try {
                // Parameter indexes start at 1 and follow the order of the ? markers in _SQL:
                // reward id, then type, then stage.
                Sqlite.BindInt(_pStmt, 1, achievement_reward_id);
                Sqlite.BindInt(_pStmt, 2, (int)type);
                Sqlite.BindInt(_pStmt, 3, (int)stage);
                // The first step either yields a row (SQLITE_ROW), reports no match (SQLITE_DONE),
                // or returns another code, which is thrown below with its numeric value.
                var _step = Sqlite3.sqlite3_step(_pStmt);
                if (_step == Sqlite3.SQLITE_DONE) {
                    return null;
                }
                if (_step != Sqlite3.SQLITE_ROW) {
                    throw new Exception($"sqlite3_step error : {_step}");
                }
                // Each column's storage class is checked before reading, because
                // sqlite3_column_int would convert text or NULL to a number; any type other than
                // INTEGER throws.
                var _c0 = Sqlite3.sqlite3_column_type(_pStmt, 0);
                if (_c0 != Sqlite3.SQLITE_INTEGER) {
                    throw new Exception($"sqlite3_column_type error: {_c0}");
                }
                var _v0 = Sqlite3.sqlite3_column_int(_pStmt, 0);
                var _c1 = Sqlite3.sqlite3_column_type(_pStmt, 1);
                if (_c1 != Sqlite3.SQLITE_INTEGER) {
                    throw new Exception($"sqlite3_column_type error: {_c1}");
                }
                var _v1 = Sqlite3.sqlite3_column_int(_pStmt, 1);
                var _c2 = Sqlite3.sqlite3_column_type(_pStmt, 2);
                if (_c2 != Sqlite3.SQLITE_INTEGER) {
                    throw new Exception($"sqlite3_column_type error: {_c2}");
                }
                // The cast does not check that the integer is a defined LiveAchievementType
                // member; an unknown stored value passes through as an unnamed enum value.
                LiveAchievementType _v2 = (LiveAchievementType)Sqlite3.sqlite3_column_int(_pStmt, 2);
                var _c3 = Sqlite3.sqlite3_column_type(_pStmt, 3);
                if (_c3 != Sqlite3.SQLITE_INTEGER) {
                    throw new Exception($"sqlite3_column_type error: {_c3}");
                }
                LiveAchievementStage _v3 = (LiveAchievementStage)Sqlite3.sqlite3_column_int(_pStmt, 3);
                var _c4 = Sqlite3.sqlite3_column_type(_pStmt, 4);
                if (_c4 != Sqlite3.SQLITE_INTEGER) {
                    throw new Exception($"sqlite3_column_type error: {_c4}");
                }
                ItemType _v4 = (ItemType)Sqlite3.sqlite3_column_int(_pStmt, 4);
                var _c5 = Sqlite3.sqlite3_column_type(_pStmt, 5);
                // item_id may be NULL: a NULL column leaves _v5 as null, an integer such as 7
                // gives 7, and any other type, for example TEXT, throws.
                int? _v5 = default(int?);
                if (_c5 != Sqlite3.SQLITE_NULL) {
                    if (_c5 != Sqlite3.SQLITE_INTEGER) {
                        throw new Exception($"sqlite3_column_type error: {_c5}");
                    }
                    _v5 = (int?)Sqlite3.sqlite3_column_int(_pStmt, 5);
                }
                var _c6 = Sqlite3.sqlite3_column_type(_pStmt, 6);
                int? _v6 = default(int?);
                if (_c6 != Sqlite3.SQLITE_NULL) {
                    if (_c6 != Sqlite3.SQLITE_INTEGER) {
                        throw new Exception($"sqlite3_column_type error: {_c6}");
                    }
                    _v6 = (int?)Sqlite3.sqlite3_column_int(_pStmt, 6);
                }
                var _c7 = Sqlite3.sqlite3_column_type(_pStmt, 7);
                if (_c7 != Sqlite3.SQLITE_INTEGER) {
                    throw new Exception($"sqlite3_column_type error: {_c7}");
                }
                var _v7 = Sqlite3.sqlite3_column_int(_pStmt, 7);
                // All columns are copied out before stepping again, since a further step moves the
                // statement past this row. A second SQLITE_ROW means the key matched more than one
                // row, for example two rows sharing reward id 10 with the same type and stage.
                // That case throws instead of picking one.
                var _step2 = Sqlite3.sqlite3_step(_pStmt);
                if (_step2 != Sqlite3.SQLITE_DONE) {
                    throw new Exception("multiple rows are selected");
                }
                return new Row(_v0, _v1, _v2, _v3, _v4, _v5, _v6, _v7);
            }
            finally {
                // Runs on every exit from the try, including the null return and thrown
                // exceptions, releasing the prepared statement.
                Sqlite3.sqlite3_finalize(_pStmt);
            }
        }

        /// <summary>
        /// Lazily yields each row matched by cond. cond is appended verbatim after the table name,
        /// so it must be empty (all rows) or begin with a clause such as WHERE or ORDER BY. Its ?
        /// markers are filled from param by Sqlite.Bind. Being an iterator, nothing runs until
        /// enumeration starts.
        /// </summary>
        public static IEnumerable<Row> Select(string cond, params object[] param) {
            IntPtr _db = Sqlite.DefaultDb;
            if (_db == IntPtr.Zero) {
                // With no default database the sequence is simply empty.
                yield break;
            }
            IntPtr _pStmt = IntPtr.Zero;
            IntPtr _zTail = IntPtr.Zero;
            string _SQL = "SELECT unique_id, achievement_reward_id, type, stage, item_type, item_id, item_grade, item_amount FROM m_live_achievement_reward " + cond;
            Sqlite.Prepare(_db, _SQL, out _pStmt, out _zTail);
            try {
                Sqlite.Bind(_pStmt, param);
                
                // Loops until SQLite reports SQLITE_DONE; each pass reads one row with the same
                // column checks as Get, and no limit is placed on the row count.
                while (true) {
                    var _step = Sqlite3.sqlite3_step(_pStmt);
                    if (_step == Sqlite3.SQLITE_DONE) {
                        yield break;
                    }
                    if (_step != Sqlite3.SQLITE_ROW) {
                        throw new Exception($"sqlite3_step error : {_step}");
                    }
                    var _c0 = Sqlite3.sqlite3_column_type(_pStmt, 0);
                    if (_c0 != Sqlite3.SQLITE_INTEGER) {
                        throw new Exception($"sqlite3_column_type error: {_c0}");
                    }
                    var _v0 = Sqlite3.sqlite3_column_int(_pStmt, 0);
                    var _c1 = Sqlite3.sqlite3_column_type(_pStmt, 1);
                    if (_c1 != Sqlite3.SQLITE_INTEGER) {
                        throw new Exception($"sqlite3_column_type error: {_c1}");
                    }
                    var _v1 = Sqlite3.sqlite3_column_int(_pStmt, 1);
                    var _c2 = Sqlite3.sqlite3_column_type(_pStmt, 2);
                    if (_c2 != Sqlite3.SQLITE_INTEGER) {
                        throw new Exception($"sqlite3_column_type error: {_c2}");
                    }
                    LiveAchievementType _v2 = (LiveAchievementType)Sqlite3.sqlite3_column_int(_pStmt, 2);
                    var _c3 = Sqlite3.sqlite3_column_type(_pStmt, 3);
                    if (_c3 != Sqlite3.SQLITE_INTEGER) {
                        throw new Exception($"sqlite3_column_type error: {_c3}");
                    }
                    LiveAchievementStage _v3 = (LiveAchievementStage)Sqlite3.sqlite3_column_int(_pStmt, 3);
                    var _c4 = Sqlite3.sqlite3_column_type(_pStmt, 4);
                    if (_c4 != Sqlite3.SQLITE_INTEGER) {
                        throw new Exception($"sqlite3_column_type error: {_c4}");
                    }
                    ItemType _v4 = (ItemType)Sqlite3.sqlite3_column_int(_pStmt, 4);
                    var _c5 = Sqlite3.sqlite3_column_type(_pStmt, 5);
                    int? _v5 = default(int?);
                    if (_c5 != Sqlite3.SQLITE_NULL) {
                        if (_c5 != Sqlite3.SQLITE_INTEGER) {
                            throw new Exception($"sqlite3_column_type error: {_c5}");
                        }
                        _v5 = (int?)Sqlite3.sqlite3_column_int(_pStmt, 5);
                    }
                    var _c6 = Sqlite3.sqlite3_column_type(_pStmt, 6);
                    int? _v6 = default(int?);
                    if (_c6 != Sqlite3.SQLITE_NULL) {
                        if (_c6 != Sqlite3.SQLITE_INTEGER) {
                            throw new Exception($"sqlite3_column_type error: {_c6}");
                        }
                        _v6 = (int?)Sqlite3.sqlite3_column_int(_pStmt, 6);
                    }
                    var _c7 = Sqlite3.sqlite3_column_type(_pStmt, 7);
                    if (_c7 != Sqlite3.SQLITE_INTEGER) {
                        throw new Exception($"sqlite3_column_type error: {_c7}");
                    }
                    var _v7 = Sqlite3.sqlite3_column_int(_pStmt, 7);
                    
                    // Execution pauses here between rows, keeping the statement open while the
                    // caller handles each Row.
                    yield return new Row(_v0, _v1, _v2, _v3, _v4, _v5, _v6, _v7);
                }
            }
            finally {
                // Runs when enumeration ends, when a read throws, or when the enumerator is
                // disposed, for example by a foreach that exits early.
                Sqlite3.sqlite3_finalize(_pStmt);
            }
        }
    }
}
