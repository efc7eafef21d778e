/*
 * Reads rows from four SQLite tables that share one six-column layout and wraps each row in an
 * immutable Row object. Each static class pairs its Row type with Get, which returns the single
 * row matching a card id and step, and Select, which lazily streams the rows matching a
 * caller-supplied SQL tail. Both methods use the shared Sqlite.DefaultDb handle and treat
 * IntPtr.Zero as "no data". They prepare a statement, check that each of the six columns holds an
 * INTEGER before reading it, and finalize the statement in a finally block. The classes differ
 * only in the table name in the FROM clause, so a column change has to be made in every class's
 * Row, Get and Select alike.
 */
using System;
using System.Collections.Generic;
using SelmeVel;

namespace Penguin
{
	namespace DM
	{
		namespace Dbapi
		{
			// m_card_image_center_idol
			public static class CardImageCenterIdolMaster
			{
					/// <summary>
					/// Immutable record of one table row: every field is readonly and set once by
					/// the constructor, so an instance returned by Get or Select cannot be changed
					/// afterwards.
					/// </summary>
					public class Row
					{
						/// <summary>
						/// Column 0 (card_id); together with Step it forms the key that Get matches
						/// on.
						/// </summary>
						public readonly int CardId;
						/// <summary>
						/// Column 1, read as an int and cast straight to CardImageStep with no
						/// range check, so numeric values that have no named member can appear
						/// here.
						/// </summary>
						public readonly CardImageStep Step;
						/// <summary>
						/// Columns 2 to 5 follow in SELECT order; each is a 32-bit integer taken
						/// exactly as stored, and this code applies no scaling.
						/// </summary>
						public readonly int OffsetXToFixRate;
						public readonly int OffsetYToFixRate;
						public readonly int ScaleToFixRate;
						public readonly int DegreeToFixRate;

						/// <summary>
						/// Parameter order matches the SELECT column order, which is also the order
						/// in which Get and Select pass the values they read, so any reordering has
						/// to be made in all three places.
						/// </summary>
						public Row(
								int card_id,
								CardImageStep step,
								int offset_x_to_fix_rate,
								int offset_y_to_fix_rate,
								int scale_to_fix_rate,
								int degree_to_fix_rate
								) 
						{
							CardId = card_id;
							Step = step;
							OffsetXToFixRate = offset_x_to_fix_rate;
							OffsetYToFixRate = offset_y_to_fix_rate;
							ScaleToFixRate = scale_to_fix_rate;
							DegreeToFixRate = degree_to_fix_rate;
						}
					}

				/// <summary>
				/// Returns the one row whose card_id and step both match, or null when the default
				/// handle is IntPtr.Zero or no row matches. A second matching row makes it throw
				/// rather than pick one. For example, Get(7, s) with a single row (7, s, ...)
				/// returns that row, while two such rows cause an exception.
				/// </summary>
				public static Row Get(int card_id, CardImageStep step)
				{
					// IntPtr.Zero means no database is open, and this is reported as a missing row
					// rather than as an error.
					IntPtr _db = Sqlite.DefaultDb;
					if(_db == IntPtr.Zero)
					{
						return null;
					}

					IntPtr _pStmt = IntPtr.Zero;
					IntPtr _zTail = IntPtr.Zero;
					// The column order in this SELECT fixes the indexes 0 to 5 used by the reads
					// below; adding or moving a column means renumbering all of them.
					Sqlite.Prepare(_db,
							"SELECT " + 
							" card_id, " + 
							" step, " + 
							" offset_x_to_fix_rate, " + 
							" offset_y_to_fix_rate, " + 
							" scale_to_fix_rate, " + 
							" degree_to_fix_rate " + 
							" FROM " + "m_card_image_center_idol" + " WHERE " + "card_id = ? AND step = ?", out _pStmt, out _zTail);
					// Everything after Prepare sits inside the try, so the statement is finalized
					// on every exit: the null return, each throw and the normal return.
					try
					{
						// SQLite parameter indexes start at 1, so 1 and 2 fill the card_id and
						// step placeholders in the order they appear in the WHERE text.
						Sqlite.BindInt(_pStmt, 1, card_id);
						// The enum is bound by its underlying int value, the same form in which
						// column 1 is read back.
						Sqlite.BindInt(_pStmt, 2, (int)step);

						// On this first step, SQLITE_DONE means zero matching rows, SQLITE_ROW
						// means a row is ready to read, and any other code is an error.
						int _step = Forfeit.Sqlite3.sqlite3_step(_pStmt);
						if(_step == Forfeit.Sqlite3.SQLITE_DONE)
						{
							return null;
						}

						if(_step != Forfeit.Sqlite3.SQLITE_ROW)
						{
							throw new Exception(String.Format("sqlite3_step error : {0}", _step));
						}


						// Each column's storage type is checked before it is read, so a NULL,
						// REAL, TEXT or BLOB value throws instead of being converted by
						// sqlite3_column_int.
						int _c0 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 0);
						if(_c0 != Forfeit.Sqlite3.SQLITE_INTEGER)
						{
							throw new Exception(String.Format("sqlite3_column_type error: {0}", _c0));
						}
						int _v0 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 0);

						int _c1 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 1);
						if(_c1 != Forfeit.Sqlite3.SQLITE_INTEGER)
						{
							throw new Exception(String.Format("sqlite3_column_type error: {0}", _c1));
						}
						// The cast accepts any int, so an unknown step number in the table passes
						// through as an unnamed enum value.
						CardImageStep _v1 = (CardImageStep)Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 1);

						int _c2 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 2);
						if(_c2 != Forfeit.Sqlite3.SQLITE_INTEGER)
						{
							throw new Exception(String.Format("sqlite3_column_type error: {0}", _c2));
						}
						int _v2 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 2);

						int _c3 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 3);
						if(_c3 != Forfeit.Sqlite3.SQLITE_INTEGER)
						{
							throw new Exception(String.Format("sqlite3_column_type error: {0}", _c3));
						}
						int _v3 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 3);

						int _c4 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 4);
						if(_c4 != Forfeit.Sqlite3.SQLITE_INTEGER)
						{
							throw new Exception(String.Format("sqlite3_column_type error: {0}", _c4));
						}
						int _v4 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 4);

						int _c5 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 5);
						if(_c5 != Forfeit.Sqlite3.SQLITE_INTEGER)
						{
							throw new Exception(String.Format("sqlite3_column_type error: {0}", _c5));
						}
						int _v5 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 5);

						// Stepping once more enforces one row per (card_id, step) pair. Any result
						// other than SQLITE_DONE raises this exception, and the finally block
						// still releases the statement.
						int _check = Forfeit.Sqlite3.sqlite3_step(_pStmt);
						if( _check != Forfeit.Sqlite3.SQLITE_DONE)
						{
							throw new Exception("multiple rows are selected");
						}

						// Values reach the constructor in column order, and a Row is built only
						// after every check above has passed.
						return new Row( 
								_v0,
								_v1,
								_v2,
								_v3,
								_v4,
								_v5
								);

					}
					finally
					{
						// Releases the prepared statement on every path; without it, each call
						// would leave an unfinalized statement on the shared handle.
						Forfeit.Sqlite3.sqlite3_finalize(_pStmt);
					}
				}

				/// <summary>
				/// Lazily yields every row that matches cond, an SQL tail appended verbatim after
				/// the table name with one space, and binds param to the ? placeholders in it
				/// through Sqlite.Bind. For example, Select("WHERE card_id = ? ORDER BY step", 7)
				/// runs the query with a FROM m_card_image_center_idol WHERE card_id = ? ORDER BY
				/// step tail, with 7 bound. An empty cond returns the whole table, and unlike Get
				/// any number of rows is allowed.
				/// </summary>
				public static IEnumerable<Row> Select(string cond, params object[] param)
				{
					// Because this is an iterator, the handle check, Prepare and binding run on
					// the first MoveNext, not when Select is called. With no database the sequence
					// is simply empty.
					IntPtr _db = Sqlite.DefaultDb;
					if(_db == IntPtr.Zero)
					{
						yield break;
					}

					IntPtr _pStmt = IntPtr.Zero;
					IntPtr _zTail = IntPtr.Zero;
					Sqlite.Prepare(_db,
							"SELECT " + 
							" card_id, " + 
							" step, " + 
							" offset_x_to_fix_rate, " + 
							" offset_y_to_fix_rate, " + 
							" scale_to_fix_rate, " + 
							" degree_to_fix_rate " + 
							" FROM " + "m_card_image_center_idol" + " " + cond, out _pStmt, out _zTail);
					// The finally runs when the loop reaches SQLITE_DONE, when a check throws, or
					// when the caller disposes the enumerator, which foreach does on break. Until
					// then the statement stays open between yields.
					try
					{
						// The param values fill the placeholders in cond in order; how each object
						// type is bound is decided by Sqlite.Bind.
						Sqlite.Bind(_pStmt, param);
						for(;;)
						{
							// Each step moves to the next result row; the Row built on the
							// previous pass has already been handed to the caller.
							int _step = Forfeit.Sqlite3.sqlite3_step(_pStmt);
							if(_step == Forfeit.Sqlite3.SQLITE_DONE)
							{
								yield break;
							}
							if(_step != Forfeit.Sqlite3.SQLITE_ROW)
							{
								throw new Exception(String.Format("sqlite3_step error : {0}", _step));
							}

							// These are the same INTEGER checks as in Get. A bad value partway
							// through throws after earlier rows were already yielded, so the
							// caller may have processed part of the result.
							int _c0 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 0);
							if(_c0 != Forfeit.Sqlite3.SQLITE_INTEGER)
							{
								throw new Exception(String.Format("sqlite3_column_type error: {0}", _c0));
							}
							int _v0 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 0);

							int _c1 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 1);
							if(_c1 != Forfeit.Sqlite3.SQLITE_INTEGER)
							{
								throw new Exception(String.Format("sqlite3_column_type error: {0}", _c1));
							}
							CardImageStep _v1 = (CardImageStep)Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 1);

							int _c2 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 2);
							if(_c2 != Forfeit.Sqlite3.SQLITE_INTEGER)
							{
								throw new Exception(String.Format("sqlite3_column_type error: {0}", _c2));
							}
							int _v2 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 2);

							int _c3 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 3);
							if(_c3 != Forfeit.Sqlite3.SQLITE_INTEGER)
							{
								throw new Exception(String.Format("sqlite3_column_type error: {0}", _c3));
							}
							int _v3 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 3);

							int _c4 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 4);
							if(_c4 != Forfeit.Sqlite3.SQLITE_INTEGER)
							{
								throw new Exception(String.Format("sqlite3_column_type error: {0}", _c4));
							}
							int _v4 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 4);

							int _c5 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 5);
							if(_c5 != Forfeit.Sqlite3.SQLITE_INTEGER)
							{
								throw new Exception(String.Format("sqlite3_column_type error: {0}", _c5));
							}
							int _v5 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 5);

							// Execution pauses here with the statement still on this row, and the
							// next MoveNext resumes at the sqlite3_step above.
							yield return new Row( 
									_v0,
									_v1,
									_v2,
									_v3,
									_v4,
									_v5);
						}
					}
					finally
					{
						Forfeit.Sqlite3.sqlite3_finalize(_pStmt);
					}
				}
				}

			// m_card_image_gacha_result
			public static class CardImageGachaResultMaster
			{
					/// <summary>
					/// Same six-field layout as the center idol Row but filled from
					/// m_card_image_gacha_result. It is a separate type, so rows from the two
					/// classes are not interchangeable.
					/// </summary>
					public class Row
					{
						public readonly int CardId;
						public readonly CardImageStep Step;
						public readonly int OffsetXToFixRate;
						public readonly int OffsetYToFixRate;
						public readonly int ScaleToFixRate;
						public readonly int DegreeToFixRate;

						public Row(
								int card_id,
								CardImageStep step,
								int offset_x_to_fix_rate,
								int offset_y_to_fix_rate,
								int scale_to_fix_rate,
								int degree_to_fix_rate
								) 
						{
							CardId = card_id;
							Step = step;
							OffsetXToFixRate = offset_x_to_fix_rate;
							OffsetYToFixRate = offset_y_to_fix_rate;
							ScaleToFixRate = scale_to_fix_rate;
							DegreeToFixRate = degree_to_fix_rate;
						}
					}

				/// <summary>
				/// Looks up the one row for card_id and step in m_card_image_gacha_result. It
				/// returns null when there is no database or no match, and throws when more than
				/// one row matches.
				/// </summary>
				public static Row Get(int card_id, CardImageStep step)
				{
					IntPtr _db = Sqlite.DefaultDb;
					if(_db == IntPtr.Zero)
					{
						return null;
					}

					IntPtr _pStmt = IntPtr.Zero;
					IntPtr _zTail = IntPtr.Zero;
					// Only the FROM table differs from the other Get queries; the column list and
					// WHERE text must stay identical so that indexes 0 to 5 still line up.
					Sqlite.Prepare(_db,
							"SELECT " + 
							" card_id, " + 
							" step, " + 
							" offset_x_to_fix_rate, " + 
							" offset_y_to_fix_rate, " + 
							" scale_to_fix_rate, " + 
							" degree_to_fix_rate " + 
							" FROM " + "m_card_image_gacha_result" + " WHERE " + "card_id = ? AND step = ?", out _pStmt, out _zTail);
					try
					{
						Sqlite.BindInt(_pStmt, 1, card_id);
						Sqlite.BindInt(_pStmt, 2, (int)step);

						int _step = Forfeit.Sqlite3.sqlite3_step(_pStmt);
						if(_step == Forfeit.Sqlite3.SQLITE_DONE)
						{
							return null;
						}

						if(_step != Forfeit.Sqlite3.SQLITE_ROW)
						{
							throw new Exception(String.Format("sqlite3_step error : {0}", _step));
						}


						int _c0 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 0);
						if(_c0 != Forfeit.Sqlite3.SQLITE_INTEGER)
						{
							throw new Exception(String.Format("sqlite3_column_type error: {0}", _c0));
						}
						int _v0 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 0);

						int _c1 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 1);
						if(_c1 != Forfeit.Sqlite3.SQLITE_INTEGER)
						{
							throw new Exception(String.Format("sqlite3_column_type error: {0}", _c1));
						}
						CardImageStep _v1 = (CardImageStep)Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 1);

						int _c2 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 2);
						if(_c2 != Forfeit.Sqlite3.SQLITE_INTEGER)
						{
							throw new Exception(String.Format("sqlite3_column_type error: {0}", _c2));
						}
						int _v2 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 2);

						int _c3 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 3);
						if(_c3 != Forfeit.Sqlite3.SQLITE_INTEGER)
						{
							throw new Exception(String.Format("sqlite3_column_type error: {0}", _c3));
						}
						int _v3 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 3);

						int _c4 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 4);
						if(_c4 != Forfeit.Sqlite3.SQLITE_INTEGER)
						{
							throw new Exception(String.Format("sqlite3_column_type error: {0}", _c4));
						}
						int _v4 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 4);

						int _c5 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 5);
						if(_c5 != Forfeit.Sqlite3.SQLITE_INTEGER)
						{
							throw new Exception(String.Format("sqlite3_column_type error: {0}", _c5));
						}
						int _v5 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 5);

						// A second step that does not return SQLITE_DONE throws, so duplicate keys
						// in this table surface as an exception rather than as a silent first
						// pick.
						int _check = Forfeit.Sqlite3.sqlite3_step(_pStmt);
						if( _check != Forfeit.Sqlite3.SQLITE_DONE)
						{
							throw new Exception("multiple rows are selected");
						}

						return new Row( 
								_v0,
								_v1,
								_v2,
								_v3,
								_v4,
								_v5
								);

					}
					finally
					{
						Forfeit.Sqlite3.sqlite3_finalize(_pStmt);
					}
				}

				/// <summary>
				/// Streams rows from m_card_image_gacha_result filtered by cond. Nothing runs until
				/// enumeration starts, and the statement is finalized when enumeration ends or the
				/// enumerator is disposed.
				/// </summary>
				public static IEnumerable<Row> Select(string cond, params object[] param)
				{
					IntPtr _db = Sqlite.DefaultDb;
					if(_db == IntPtr.Zero)
					{
						yield break;
					}

					IntPtr _pStmt = IntPtr.Zero;
					IntPtr _zTail = IntPtr.Zero;
					Sqlite.Prepare(_db,
							"SELECT " + 
							" card_id, " + 
							" step, " + 
							" offset_x_to_fix_rate, " + 
							" offset_y_to_fix_rate, " + 
							" scale_to_fix_rate, " + 
							" degree_to_fix_rate " + 
							" FROM " + "m_card_image_gacha_result" + " " + cond, out _pStmt, out _zTail);
					try
					{
						Sqlite.Bind(_pStmt, param);
						for(;;)
						{
							// For an empty table, or a cond that matches nothing, the first step
							// already returns SQLITE_DONE and no Row is produced.
							int _step = Forfeit.Sqlite3.sqlite3_step(_pStmt);
							if(_step == Forfeit.Sqlite3.SQLITE_DONE)
							{
								yield break;
							}
							if(_step != Forfeit.Sqlite3.SQLITE_ROW)
							{
								throw new Exception(String.Format("sqlite3_step error : {0}", _step));
							}

							int _c0 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 0);
							if(_c0 != Forfeit.Sqlite3.SQLITE_INTEGER)
							{
								throw new Exception(String.Format("sqlite3_column_type error: {0}", _c0));
							}
							int _v0 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 0);

							int _c1 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 1);
							if(_c1 != Forfeit.Sqlite3.SQLITE_INTEGER)
							{
								throw new Exception(String.Format("sqlite3_column_type error: {0}", _c1));
							}
							CardImageStep _v1 = (CardImageStep)Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 1);

							int _c2 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 2);
							if(_c2 != Forfeit.Sqlite3.SQLITE_INTEGER)
							{
								throw new Exception(String.Format("sqlite3_column_type error: {0}", _c2));
							}
							int _v2 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 2);

							int _c3 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 3);
							if(_c3 != Forfeit.Sqlite3.SQLITE_INTEGER)
							{
								throw new Exception(String.Format("sqlite3_column_type error: {0}", _c3));
							}
							int _v3 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 3);

							int _c4 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 4);
							if(_c4 != Forfeit.Sqlite3.SQLITE_INTEGER)
							{
								throw new Exception(String.Format("sqlite3_column_type error: {0}", _c4));
							}
							int _v4 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 4);

							int _c5 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 5);
							if(_c5 != Forfeit.Sqlite3.SQLITE_INTEGER)
							{
								throw new Exception(String.Format("sqlite3_column_type error: {0}", _c5));
							}
							int _v5 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 5);

							yield return new Row( 
									_v0,
									_v1,
									_v2,
									_v3,
									_v4,
									_v5);
						}
					}
					finally
					{
						Forfeit.Sqlite3.sqlite3_finalize(_pStmt);
					}
				}
				}

			// m_card_image_live_cutin
			public static class CardImageLiveCutinMaster
			{
					/// <summary>
					/// Row for m_card_image_live_cutin, with the same field order and constructor
					/// contract as the other Row types here.
					/// </summary>
					public class Row
					{
						public readonly int CardId;
						public readonly CardImageStep Step;
						public readonly int OffsetXToFixRate;
						public readonly int OffsetYToFixRate;
						public readonly int ScaleToFixRate;
						public readonly int DegreeToFixRate;

						public Row(
								int card_id,
								CardImageStep step,
								int offset_x_to_fix_rate,
								int offset_y_to_fix_rate,
								int scale_to_fix_rate,
								int degree_to_fix_rate
								) 
						{
							CardId = card_id;
							Step = step;
							OffsetXToFixRate = offset_x_to_fix_rate;
							OffsetYToFixRate = offset_y_to_fix_rate;
							ScaleToFixRate = scale_to_fix_rate;
							DegreeToFixRate = degree_to_fix_rate;
						}
					}

				/// <summary>
				/// Single-row lookup in m_card_image_live_cutin keyed by card_id and step. A null
				/// result means no database or no such row, and duplicate keys throw.
				/// </summary>
				public static Row Get(int card_id, CardImageStep step)
				{
					IntPtr _db = Sqlite.DefaultDb;
					if(_db == IntPtr.Zero)
					{
						return null;
					}

					IntPtr _pStmt = IntPtr.Zero;
					IntPtr _zTail = IntPtr.Zero;
					Sqlite.Prepare(_db,
							"SELECT " + 
							" card_id, " + 
							" step, " + 
							" offset_x_to_fix_rate, " + 
							" offset_y_to_fix_rate, " + 
							" scale_to_fix_rate, " + 
							" degree_to_fix_rate " + 
							" FROM " + "m_card_image_live_cutin" + " WHERE " + "card_id = ? AND step = ?", out _pStmt, out _zTail);
					try
					{
						Sqlite.BindInt(_pStmt, 1, card_id);
						Sqlite.BindInt(_pStmt, 2, (int)step);

						int _step = Forfeit.Sqlite3.sqlite3_step(_pStmt);
						if(_step == Forfeit.Sqlite3.SQLITE_DONE)
						{
							return null;
						}

						if(_step != Forfeit.Sqlite3.SQLITE_ROW)
						{
							throw new Exception(String.Format("sqlite3_step error : {0}", _step));
						}


						int _c0 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 0);
						if(_c0 != Forfeit.Sqlite3.SQLITE_INTEGER)
						{
							throw new Exception(String.Format("sqlite3_column_type error: {0}", _c0));
						}
						int _v0 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 0);

						int _c1 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 1);
						if(_c1 != Forfeit.Sqlite3.SQLITE_INTEGER)
						{
							throw new Exception(String.Format("sqlite3_column_type error: {0}", _c1));
						}
						// Any integer stored in the step column gets through the cast; only a
						// non-INTEGER storage type is rejected, by the check above.
						CardImageStep _v1 = (CardImageStep)Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 1);

						int _c2 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 2);
						if(_c2 != Forfeit.Sqlite3.SQLITE_INTEGER)
						{
							throw new Exception(String.Format("sqlite3_column_type error: {0}", _c2));
						}
						int _v2 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 2);

						int _c3 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 3);
						if(_c3 != Forfeit.Sqlite3.SQLITE_INTEGER)
						{
							throw new Exception(String.Format("sqlite3_column_type error: {0}", _c3));
						}
						int _v3 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 3);

						int _c4 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 4);
						if(_c4 != Forfeit.Sqlite3.SQLITE_INTEGER)
						{
							throw new Exception(String.Format("sqlite3_column_type error: {0}", _c4));
						}
						int _v4 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 4);

						int _c5 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 5);
						if(_c5 != Forfeit.Sqlite3.SQLITE_INTEGER)
						{
							throw new Exception(String.Format("sqlite3_column_type error: {0}", _c5));
						}
						int _v5 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 5);

						// This runs only after all six columns are read, so a duplicate key is
						// detected one extra step later, before any Row is returned.
						int _check = Forfeit.Sqlite3.sqlite3_step(_pStmt);
						if( _check != Forfeit.Sqlite3.SQLITE_DONE)
						{
							throw new Exception("multiple rows are selected");
						}

						return new Row( 
								_v0,
								_v1,
								_v2,
								_v3,
								_v4,
								_v5
								);

					}
					finally
					{
						Forfeit.Sqlite3.sqlite3_finalize(_pStmt);
					}
				}

				/// <summary>
				/// Lazy filtered read of m_card_image_live_cutin. The cond text follows the table
				/// name directly, so it must be empty or begin with a clause such as WHERE or ORDER
				/// BY.
				/// </summary>
				public static IEnumerable<Row> Select(string cond, params object[] param)
				{
					IntPtr _db = Sqlite.DefaultDb;
					if(_db == IntPtr.Zero)
					{
						yield break;
					}

					IntPtr _pStmt = IntPtr.Zero;
					IntPtr _zTail = IntPtr.Zero;
					Sqlite.Prepare(_db,
							"SELECT " + 
							" card_id, " + 
							" step, " + 
							" offset_x_to_fix_rate, " + 
							" offset_y_to_fix_rate, " + 
							" scale_to_fix_rate, " + 
							" degree_to_fix_rate " + 
							" FROM " + "m_card_image_live_cutin" + " " + cond, out _pStmt, out _zTail);
					try
					{
						// Binding happens during the first MoveNext, so an error raised here
						// reaches the code that enumerates, not the code that called Select.
						Sqlite.Bind(_pStmt, param);
						for(;;)
						{
							int _step = Forfeit.Sqlite3.sqlite3_step(_pStmt);
							if(_step == Forfeit.Sqlite3.SQLITE_DONE)
							{
								yield break;
							}
							if(_step != Forfeit.Sqlite3.SQLITE_ROW)
							{
								throw new Exception(String.Format("sqlite3_step error : {0}", _step));
							}

							int _c0 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 0);
							if(_c0 != Forfeit.Sqlite3.SQLITE_INTEGER)
							{
								throw new Exception(String.Format("sqlite3_column_type error: {0}", _c0));
							}
							int _v0 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 0);

							int _c1 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 1);
							if(_c1 != Forfeit.Sqlite3.SQLITE_INTEGER)
							{
								throw new Exception(String.Format("sqlite3_column_type error: {0}", _c1));
							}
							CardImageStep _v1 = (CardImageStep)Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 1);

							int _c2 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 2);
							if(_c2 != Forfeit.Sqlite3.SQLITE_INTEGER)
							{
								throw new Exception(String.Format("sqlite3_column_type error: {0}", _c2));
							}
							int _v2 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 2);

							int _c3 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 3);
							if(_c3 != Forfeit.Sqlite3.SQLITE_INTEGER)
							{
								throw new Exception(String.Format("sqlite3_column_type error: {0}", _c3));
							}
							int _v3 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 3);

							int _c4 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 4);
							if(_c4 != Forfeit.Sqlite3.SQLITE_INTEGER)
							{
								throw new Exception(String.Format("sqlite3_column_type error: {0}", _c4));
							}
							int _v4 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 4);

							int _c5 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 5);
							if(_c5 != Forfeit.Sqlite3.SQLITE_INTEGER)
							{
								throw new Exception(String.Format("sqlite3_column_type error: {0}", _c5));
							}
							int _v5 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 5);

							yield return new Row( 
									_v0,
									_v1,
									_v2,
									_v3,
									_v4,
									_v5);
						}
					}
					finally
					{
						Forfeit.Sqlite3.sqlite3_finalize(_pStmt);
					}
				}
				}

			// m_card_image_live_monitor
			public static class CardImageLiveMonitorMaster
			{
					/// <summary>
					/// Row for m_card_image_live_monitor, built only by this class's Get and Select
					/// from the six INTEGER columns.
					/// </summary>
					public class Row
					{
						public readonly int CardId;
						public readonly CardImageStep Step;
						public readonly int OffsetXToFixRate;
						public readonly int OffsetYToFixRate;
						public readonly int ScaleToFixRate;
						public readonly int DegreeToFixRate;

						public Row(
								int card_id,
								CardImageStep step,
								int offset_x_to_fix_rate,
								int offset_y_to_fix_rate,
								int scale_to_fix_rate,
								int degree_to_fix_rate
								) 
						{
							CardId = card_id;
							Step = step;
							OffsetXToFixRate = offset_x_to_fix_rate;
							OffsetYToFixRate = offset_y_to_fix_rate;
							ScaleToFixRate = scale_to_fix_rate;
							DegreeToFixRate = degree_to_fix_rate;
						}
					}

				/// <summary>
				/// Returns the m_card_image_live_monitor row for card_id and step, null when there
				/// is none or no database is open, and throws on duplicates or when a column is not
				/// an INTEGER.
				/// </summary>
				public static Row Get(int card_id, CardImageStep step)
				{
					IntPtr _db = Sqlite.DefaultDb;
					if(_db == IntPtr.Zero)
					{
						return null;
					}

					IntPtr _pStmt = IntPtr.Zero;
					IntPtr _zTail = IntPtr.Zero;
					// The WHERE text holds exactly two placeholders, matching the BindInt calls at
					// indexes 1 and 2 below.
					Sqlite.Prepare(_db,
							"SELECT " + 
							" card_id, " + 
							" step, " + 
							" offset_x_to_fix_rate, " + 
							" offset_y_to_fix_rate, " + 
							" scale_to_fix_rate, " + 
							" degree_to_fix_rate " + 
							" FROM " + "m_card_image_live_monitor" + " WHERE " + "card_id = ? AND step = ?", out _pStmt, out _zTail);
					try
					{
						Sqlite.BindInt(_pStmt, 1, card_id);
						Sqlite.BindInt(_pStmt, 2, (int)step);

						int _step = Forfeit.Sqlite3.sqlite3_step(_pStmt);
						if(_step == Forfeit.Sqlite3.SQLITE_DONE)
						{
							return null;
						}

						if(_step != Forfeit.Sqlite3.SQLITE_ROW)
						{
							throw new Exception(String.Format("sqlite3_step error : {0}", _step));
						}


						int _c0 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 0);
						if(_c0 != Forfeit.Sqlite3.SQLITE_INTEGER)
						{
							throw new Exception(String.Format("sqlite3_column_type error: {0}", _c0));
						}
						int _v0 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 0);

						int _c1 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 1);
						if(_c1 != Forfeit.Sqlite3.SQLITE_INTEGER)
						{
							throw new Exception(String.Format("sqlite3_column_type error: {0}", _c1));
						}
						CardImageStep _v1 = (CardImageStep)Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 1);

						int _c2 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 2);
						if(_c2 != Forfeit.Sqlite3.SQLITE_INTEGER)
						{
							throw new Exception(String.Format("sqlite3_column_type error: {0}", _c2));
						}
						int _v2 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 2);

						int _c3 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 3);
						if(_c3 != Forfeit.Sqlite3.SQLITE_INTEGER)
						{
							throw new Exception(String.Format("sqlite3_column_type error: {0}", _c3));
						}
						int _v3 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 3);

						int _c4 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 4);
						if(_c4 != Forfeit.Sqlite3.SQLITE_INTEGER)
						{
							throw new Exception(String.Format("sqlite3_column_type error: {0}", _c4));
						}
						int _v4 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 4);

						int _c5 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 5);
						if(_c5 != Forfeit.Sqlite3.SQLITE_INTEGER)
						{
							throw new Exception(String.Format("sqlite3_column_type error: {0}", _c5));
						}
						int _v5 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 5);

						// Exactly one matching row passes this check; a second row for the same
						// key throws.
						int _check = Forfeit.Sqlite3.sqlite3_step(_pStmt);
						if( _check != Forfeit.Sqlite3.SQLITE_DONE)
						{
							throw new Exception("multiple rows are selected");
						}

						return new Row( 
								_v0,
								_v1,
								_v2,
								_v3,
								_v4,
								_v5
								);

					}
					finally
					{
						// Runs after the return value is computed or after an exception, so the
						// statement never outlives the call.
						Forfeit.Sqlite3.sqlite3_finalize(_pStmt);
					}
				}

				/// <summary>
				/// Lazily yields the m_card_image_live_monitor rows selected by cond, with param
				/// bound to its placeholders in order.
				/// </summary>
				public static IEnumerable<Row> Select(string cond, params object[] param)
				{
					IntPtr _db = Sqlite.DefaultDb;
					if(_db == IntPtr.Zero)
					{
						yield break;
					}

					IntPtr _pStmt = IntPtr.Zero;
					IntPtr _zTail = IntPtr.Zero;
					Sqlite.Prepare(_db,
							"SELECT " + 
							" card_id, " + 
							" step, " + 
							" offset_x_to_fix_rate, " + 
							" offset_y_to_fix_rate, " + 
							" scale_to_fix_rate, " + 
							" degree_to_fix_rate " + 
							" FROM " + "m_card_image_live_monitor" + " " + cond, out _pStmt, out _zTail);
					try
					{
						// Each enumeration of the returned sequence prepares and binds a fresh
						// statement, so enumerating it twice runs the query twice.
						Sqlite.Bind(_pStmt, param);
						for(;;)
						{
							int _step = Forfeit.Sqlite3.sqlite3_step(_pStmt);
							if(_step == Forfeit.Sqlite3.SQLITE_DONE)
							{
								yield break;
							}
							if(_step != Forfeit.Sqlite3.SQLITE_ROW)
							{
								throw new Exception(String.Format("sqlite3_step error : {0}", _step));
							}

							int _c0 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 0);
							if(_c0 != Forfeit.Sqlite3.SQLITE_INTEGER)
							{
								throw new Exception(String.Format("sqlite3_column_type error: {0}", _c0));
							}
							int _v0 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 0);

							int _c1 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 1);
							if(_c1 != Forfeit.Sqlite3.SQLITE_INTEGER)
							{
								throw new Exception(String.Format("sqlite3_column_type error: {0}", _c1));
							}
							CardImageStep _v1 = (CardImageStep)Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 1);

							int _c2 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 2);
							if(_c2 != Forfeit.Sqlite3.SQLITE_INTEGER)
							{
								throw new Exception(String.Format("sqlite3_column_type error: {0}", _c2));
							}
							int _v2 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 2);

							int _c3 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 3);
							if(_c3 != Forfeit.Sqlite3.SQLITE_INTEGER)
							{
								throw new Exception(String.Format("sqlite3_column_type error: {0}", _c3));
							}
							int _v3 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 3);

							int _c4 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 4);
							if(_c4 != Forfeit.Sqlite3.SQLITE_INTEGER)
							{
								throw new Exception(String.Format("sqlite3_column_type error: {0}", _c4));
							}
							int _v4 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 4);

							int _c5 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 5);
							if(_c5 != Forfeit.Sqlite3.SQLITE_INTEGER)
							{
								throw new Exception(String.Format("sqlite3_column_type error: {0}", _c5));
							}
							int _v5 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 5);

							yield return new Row( 
									_v0,
									_v1,
									_v2,
									_v3,
									_v4,
									_v5);
						}
					}
					finally
					{
						// Reached when the rows run out, on an exception, or on disposal of the
						// enumerator, and ends the statement's lifetime in every case.
						Forfeit.Sqlite3.sqlite3_finalize(_pStmt);
					}
				}
				}
		}
	}
}
