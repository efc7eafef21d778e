/*
 * Reads rows from five SQLite tables into read-only Row objects, with one static class per table
 * and the same two readers in each. Get binds the key columns and steps the statement once. It
 * checks each column's storage type before reading it, then steps again to confirm that the key
 * matched exactly one row. Select adds a caller-supplied SQL tail to the same column list and
 * lazily yields one Row per result row. Both readers use the shared Sqlite.DefaultDb handle,
 * return nothing when it is IntPtr.Zero, and finalize their own prepared statement in a finally
 * block.
 */
using System;
using System.Collections.Generic;
using SelmeVel;
using Forfeit;

namespace Penguin.DM.Dbapi {
	public static class SorterMaster {
		/// <summary>
		/// Looks up the one row for a scene and sort-condition pair, binding both enums as their
		/// integer values. Returns null when the database handle is zero or nothing matches. Throws
		/// when a column has an unexpected storage type or when the pair matches more than one row.
		/// </summary>
		public static SorterMaster.Row Get(FilterSorterScene filter_sorter_scene, SortCond sort_cond) {
			var _db = Sqlite.DefaultDb;
			if (_db == IntPtr.Zero)
				return null;
			IntPtr _pStmt = IntPtr.Zero;
			IntPtr _zTail = IntPtr.Zero;
			Sqlite.Prepare(_db, @"SELECT filter_sorter_scene, sort_cond, display_priority, is_default FROM m_sorter WHERE filter_sorter_scene = ? AND sort_cond = ?", out _pStmt, out _zTail);
			try {
				Sqlite.BindInt(_pStmt, 1, (int)filter_sorter_scene);
				Sqlite.BindInt(_pStmt, 2, (int)sort_cond);
				// sqlite3_step returns 100 (SQLITE_ROW) when a row is ready and 101 (SQLITE_DONE)
				// when the result is exhausted, so an immediate 101 means no match; any other code
				// is an error and is thrown.
				var _step = Sqlite3.sqlite3_step(_pStmt);
				if (_step == 101)
					return null;
				if (_step != 100)
					throw new Exception(String.Format("sqlite3_step error : {0}", _step));
				var _c0 = Sqlite3.sqlite3_column_type(_pStmt, 0);
				// Storage type 1 is SQLITE_INTEGER, so a NULL (5) or text value in this column
				// throws instead of being read as 0.
				if (_c0 != 1)
					throw new Exception(String.Format("sqlite3_column_type error: {0}", _c0));
				// The cast does not check the enum range, so an integer with no named
				// FilterSorterScene member still passes through unchanged.
				var _Row0 = (FilterSorterScene)Sqlite3.sqlite3_column_int(_pStmt, 0);
				var _c1 = Sqlite3.sqlite3_column_type(_pStmt, 1);
				if (_c1 != 1)
					throw new Exception(String.Format("sqlite3_column_type error: {0}", _c1));
				var _Row1 = (SortCond)Sqlite3.sqlite3_column_int(_pStmt, 1);
				var _c2 = Sqlite3.sqlite3_column_type(_pStmt, 2);
				if (_c2 != 1)
					throw new Exception(String.Format("sqlite3_column_type error: {0}", _c2));
				var _Row2 = Sqlite3.sqlite3_column_int(_pStmt, 2);
				var _c3 = Sqlite3.sqlite3_column_type(_pStmt, 3);
				if (_c3 != 1)
					throw new Exception(String.Format("sqlite3_column_type error: {0}", _c3));
				// Any non-zero integer counts as true, so 2 reads as true and only 0 reads as
				// false.
				var _Row3 = Sqlite3.sqlite3_column_int(_pStmt, 3) != 0;
				var _ret = new SorterMaster.Row(_Row0, _Row1, _Row2, _Row3);
				// The second step must report done, so a key that matches two rows fails here
				// instead of quietly returning the first.
				_step = Sqlite3.sqlite3_step(_pStmt);
				if (_step != 101)
					throw new Exception("multiple rows are selected");
				return _ret;
			}
			finally {
				// Runs on every exit from the try block, including the null return for no match
				// and any thrown exception, so the prepared statement is finalized once.
				Sqlite3.sqlite3_finalize(_pStmt);
			}
		}
		/// <summary>
		/// Returns an iterator, so the handle check, statement preparation and binding happen only
		/// when enumeration starts, not at the call. cond is appended verbatim after the table
		/// name: an empty cond selects every row, while "WHERE filter_sorter_scene = ? ORDER BY
		/// display_priority" with one value in param filters and orders. param is handed to
		/// Sqlite.Bind for the placeholders in cond.
		/// </summary>
		public static IEnumerable<SorterMaster.Row> Select(string cond = "", params object[] param) {
			var _db = Sqlite.DefaultDb;
			if (_db == IntPtr.Zero)
				yield break;
			IntPtr _pStmt = IntPtr.Zero;
			IntPtr _zTail = IntPtr.Zero;
			Sqlite.Prepare(_db, @"SELECT filter_sorter_scene, sort_cond, display_priority, is_default FROM m_sorter " + cond, out _pStmt, out _zTail);
			try {
				Sqlite.Bind(_pStmt, param);
				// Each pass reads one result row; the loop ends only at SQLITE_DONE (101) or
				// through a thrown error.
				for (; ;) {
					var _step = Sqlite3.sqlite3_step(_pStmt);
					if (_step == 101)
						yield break;
					if (_step != 100)
						throw new Exception(String.Format("sqlite3_step error : {0}", _step));
					var _c0 = Sqlite3.sqlite3_column_type(_pStmt, 0);
					if (_c0 != 1)
						throw new Exception(String.Format("sqlite3_column_type error: {0}", _c0));
					// Uses the same integer-type check and unchecked enum cast as Get, so both
					// readers accept and reject the same values.
					var _Row0 = (FilterSorterScene)Sqlite3.sqlite3_column_int(_pStmt, 0);
					var _c1 = Sqlite3.sqlite3_column_type(_pStmt, 1);
					if (_c1 != 1)
						throw new Exception(String.Format("sqlite3_column_type error: {0}", _c1));
					var _Row1 = (SortCond)Sqlite3.sqlite3_column_int(_pStmt, 1);
					var _c2 = Sqlite3.sqlite3_column_type(_pStmt, 2);
					if (_c2 != 1)
						throw new Exception(String.Format("sqlite3_column_type error: {0}", _c2));
					var _Row2 = Sqlite3.sqlite3_column_int(_pStmt, 2);
					var _c3 = Sqlite3.sqlite3_column_type(_pStmt, 3);
					if (_c3 != 1)
						throw new Exception(String.Format("sqlite3_column_type error: {0}", _c3));
					var _Row3 = Sqlite3.sqlite3_column_int(_pStmt, 3) != 0;
					// Each row is built from fresh local values and yielded before the next step,
					// so the caller receives one Row at a time.
					yield return new SorterMaster.Row(_Row0, _Row1, _Row2, _Row3);
				}
			}
			finally {
				// In an iterator, this finally runs when enumeration ends, throws, or the
				// enumerator is disposed (foreach disposes on break). A caller that stops early by
				// hand must dispose the enumerator for the statement to be finalized.
				Sqlite3.sqlite3_finalize(_pStmt);
			}
		}
		/// <summary>
		/// Read-only snapshot of one m_sorter row; the constructor takes the values in SELECT
		/// column order.
		/// </summary>
		public class Row {
			public readonly FilterSorterScene FilterSorterScene;
			public readonly SortCond SortCond;
			public readonly int DisplayPriority;
			public readonly bool IsDefault;

			public Row(FilterSorterScene filter_sorter_scene, SortCond sort_cond, int display_priority, bool is_default) {
				FilterSorterScene = filter_sorter_scene;
				SortCond = sort_cond;
				DisplayPriority = display_priority;
				IsDefault = is_default;
			}
		}
	}

	public static class SoundBeatSyncMaster {
		/// <summary>
		/// The key is the cue name plus beat time; the name is bound as a string and must come back
		/// as text.
		/// </summary>
		public static SoundBeatSyncMaster.Row Get(String cue_name, int beat_time) {
			var _db = Sqlite.DefaultDb;
			if (_db == IntPtr.Zero)
				return null;
			IntPtr _pStmt = IntPtr.Zero;
			IntPtr _zTail = IntPtr.Zero;
			Sqlite.Prepare(_db, @"SELECT cue_name, beat_time, beat_count FROM m_sound_beat_sync WHERE cue_name = ? AND beat_time = ?", out _pStmt, out _zTail);
			try {
				Sqlite.BindString(_pStmt, 1, cue_name);
				Sqlite.BindInt(_pStmt, 2, beat_time);
				var _step = Sqlite3.sqlite3_step(_pStmt);
				if (_step == 101)
					return null;
				if (_step != 100)
					throw new Exception(String.Format("sqlite3_step error : {0}", _step));
				var _c0 = Sqlite3.sqlite3_column_type(_pStmt, 0);
				// Type 3 is SQLITE_TEXT, so an integer or NULL cue name throws instead of being
				// converted.
				if (_c0 != 3)
					throw new Exception(String.Format("sqlite3_column_type error: {0}", _c0));
				var _Row0 = Sqlite.ColumnString(_pStmt, 0);
				var _c1 = Sqlite3.sqlite3_column_type(_pStmt, 1);
				if (_c1 != 1)
					throw new Exception(String.Format("sqlite3_column_type error: {0}", _c1));
				var _Row1 = Sqlite3.sqlite3_column_int(_pStmt, 1);
				var _c2 = Sqlite3.sqlite3_column_type(_pStmt, 2);
				if (_c2 != 1)
					throw new Exception(String.Format("sqlite3_column_type error: {0}", _c2));
				var _Row2 = Sqlite3.sqlite3_column_int(_pStmt, 2);
				var _ret = new SoundBeatSyncMaster.Row(_Row0, _Row1, _Row2);
				// A second matching row for the same cue and beat time throws instead of being
				// ignored.
				_step = Sqlite3.sqlite3_step(_pStmt);
				if (_step != 101)
					throw new Exception("multiple rows are selected");
				return _ret;
			}
			finally {
				Sqlite3.sqlite3_finalize(_pStmt);
			}
		}
		/// <summary>
		/// Uses the same lazy pattern as SorterMaster.Select over m_sound_beat_sync. For example,
		/// "WHERE cue_name = ? ORDER BY beat_time" with one string yields every beat entry for that
		/// cue in time order; without ORDER BY, the order is whatever SQLite returns.
		/// </summary>
		public static IEnumerable<SoundBeatSyncMaster.Row> Select(string cond = "", params object[] param) {
			var _db = Sqlite.DefaultDb;
			if (_db == IntPtr.Zero)
				yield break;
			IntPtr _pStmt = IntPtr.Zero;
			IntPtr _zTail = IntPtr.Zero;
			Sqlite.Prepare(_db, @"SELECT cue_name, beat_time, beat_count FROM m_sound_beat_sync " + cond, out _pStmt, out _zTail);
			try {
				Sqlite.Bind(_pStmt, param);
				for (; ;) {
					var _step = Sqlite3.sqlite3_step(_pStmt);
					if (_step == 101)
						yield break;
					if (_step != 100)
						throw new Exception(String.Format("sqlite3_step error : {0}", _step));
					var _c0 = Sqlite3.sqlite3_column_type(_pStmt, 0);
					// Applies the same text-only rule as Get, so one bad cue name anywhere in the
					// result stops enumeration with an exception partway through.
					if (_c0 != 3)
						throw new Exception(String.Format("sqlite3_column_type error: {0}", _c0));
					var _Row0 = Sqlite.ColumnString(_pStmt, 0);
					var _c1 = Sqlite3.sqlite3_column_type(_pStmt, 1);
					if (_c1 != 1)
						throw new Exception(String.Format("sqlite3_column_type error: {0}", _c1));
					var _Row1 = Sqlite3.sqlite3_column_int(_pStmt, 1);
					var _c2 = Sqlite3.sqlite3_column_type(_pStmt, 2);
					if (_c2 != 1)
						throw new Exception(String.Format("sqlite3_column_type error: {0}", _c2));
					var _Row2 = Sqlite3.sqlite3_column_int(_pStmt, 2);
					yield return new SoundBeatSyncMaster.Row(_Row0, _Row1, _Row2);
				}
			}
			finally {
				Sqlite3.sqlite3_finalize(_pStmt);
			}
		}
		/// <summary>
		/// Holds one beat-sync entry; all three values are required, since NULL storage in any
		/// column throws in both readers.
		/// </summary>
		public class Row {
			public readonly String CueName;
			public readonly int BeatTime;
			public readonly int BeatCount;

			public Row(String cue_name, int beat_time, int beat_count) {
				CueName = cue_name;
				BeatTime = beat_time;
				BeatCount = beat_count;
			}
		}
	}

	public static class SoundEventCueMappingMaster {
		/// <summary>
		/// Keyed on the sound event alone, so each event may map to at most one cue; a second
		/// mapping for the same event throws.
		/// </summary>
		public static SoundEventCueMappingMaster.Row Get(SoundEvent sound_event) {
			var _db = Sqlite.DefaultDb;
			if (_db == IntPtr.Zero)
				return null;
			IntPtr _pStmt = IntPtr.Zero;
			IntPtr _zTail = IntPtr.Zero;
			Sqlite.Prepare(_db, @"SELECT sound_event, cue FROM m_sound_event_cue_mapping WHERE sound_event = ?", out _pStmt, out _zTail);
			try {
				Sqlite.BindInt(_pStmt, 1, (int)sound_event);
				var _step = Sqlite3.sqlite3_step(_pStmt);
				if (_step == 101)
					return null;
				if (_step != 100)
					throw new Exception(String.Format("sqlite3_step error : {0}", _step));
				var _c0 = Sqlite3.sqlite3_column_type(_pStmt, 0);
				if (_c0 != 1)
					throw new Exception(String.Format("sqlite3_column_type error: {0}", _c0));
				var _Row0 = (SoundEvent)Sqlite3.sqlite3_column_int(_pStmt, 0);
				var _c1 = Sqlite3.sqlite3_column_type(_pStmt, 1);
				// The cue column must be text (type 3); a NULL cue in the table makes the lookup
				// throw rather than return a Row.
				if (_c1 != 3)
					throw new Exception(String.Format("sqlite3_column_type error: {0}", _c1));
				var _Row1 = Sqlite.ColumnString(_pStmt, 1);
				var _ret = new SoundEventCueMappingMaster.Row(_Row0, _Row1);
				_step = Sqlite3.sqlite3_step(_pStmt);
				if (_step != 101)
					throw new Exception("multiple rows are selected");
				return _ret;
			}
			finally {
				Sqlite3.sqlite3_finalize(_pStmt);
			}
		}
		/// <summary>
		/// Lazy reader over m_sound_event_cue_mapping; with an empty cond it enumerates every
		/// event-to-cue pair in the table.
		/// </summary>
		public static IEnumerable<SoundEventCueMappingMaster.Row> Select(string cond = "", params object[] param) {
			var _db = Sqlite.DefaultDb;
			if (_db == IntPtr.Zero)
				yield break;
			IntPtr _pStmt = IntPtr.Zero;
			IntPtr _zTail = IntPtr.Zero;
			Sqlite.Prepare(_db, @"SELECT sound_event, cue FROM m_sound_event_cue_mapping " + cond, out _pStmt, out _zTail);
			try {
				Sqlite.Bind(_pStmt, param);
				for (; ;) {
					var _step = Sqlite3.sqlite3_step(_pStmt);
					if (_step == 101)
						yield break;
					if (_step != 100)
						throw new Exception(String.Format("sqlite3_step error : {0}", _step));
					var _c0 = Sqlite3.sqlite3_column_type(_pStmt, 0);
					if (_c0 != 1)
						throw new Exception(String.Format("sqlite3_column_type error: {0}", _c0));
					var _Row0 = (SoundEvent)Sqlite3.sqlite3_column_int(_pStmt, 0);
					var _c1 = Sqlite3.sqlite3_column_type(_pStmt, 1);
					if (_c1 != 3)
						throw new Exception(String.Format("sqlite3_column_type error: {0}", _c1));
					var _Row1 = Sqlite.ColumnString(_pStmt, 1);
					yield return new SoundEventCueMappingMaster.Row(_Row0, _Row1);
				}
			}
			finally {
				Sqlite3.sqlite3_finalize(_pStmt);
			}
		}
		/// <summary>
		/// Pairs a SoundEvent with its cue string. The event comes from the same unchecked
		/// integer-to-enum cast used elsewhere in this file.
		/// </summary>
		public class Row {
			public readonly SoundEvent SoundEvent;
			public readonly String Cue;

			public Row(SoundEvent sound_event, String cue) {
				SoundEvent = sound_event;
				Cue = cue;
			}
		}
	}

	public static class StillImageMaster {
		/// <summary>
		/// Looks up an image by id. All six columns are required: the integers must be type 1 and
		/// the two asset paths type 3, so a row with a NULL path throws.
		/// </summary>
		public static StillImageMaster.Row Get(int id) {
			var _db = Sqlite.DefaultDb;
			if (_db == IntPtr.Zero)
				return null;
			IntPtr _pStmt = IntPtr.Zero;
			IntPtr _zTail = IntPtr.Zero;
			Sqlite.Prepare(_db, @"SELECT id, idol_id, number, still_asset_path, thumbnail_asset_path, story_side_id FROM m_still_image WHERE id = ?", out _pStmt, out _zTail);
			try {
				Sqlite.BindInt(_pStmt, 1, id);
				var _step = Sqlite3.sqlite3_step(_pStmt);
				if (_step == 101)
					return null;
				if (_step != 100)
					throw new Exception(String.Format("sqlite3_step error : {0}", _step));
				var _c0 = Sqlite3.sqlite3_column_type(_pStmt, 0);
				if (_c0 != 1)
					throw new Exception(String.Format("sqlite3_column_type error: {0}", _c0));
				var _Row0 = Sqlite3.sqlite3_column_int(_pStmt, 0);
				var _c1 = Sqlite3.sqlite3_column_type(_pStmt, 1);
				if (_c1 != 1)
					throw new Exception(String.Format("sqlite3_column_type error: {0}", _c1));
				var _Row1 = Sqlite3.sqlite3_column_int(_pStmt, 1);
				var _c2 = Sqlite3.sqlite3_column_type(_pStmt, 2);
				if (_c2 != 1)
					throw new Exception(String.Format("sqlite3_column_type error: {0}", _c2));
				var _Row2 = Sqlite3.sqlite3_column_int(_pStmt, 2);
				var _c3 = Sqlite3.sqlite3_column_type(_pStmt, 3);
				// Both asset path columns go through Sqlite.ColumnString only after passing the
				// text-type check.
				if (_c3 != 3)
					throw new Exception(String.Format("sqlite3_column_type error: {0}", _c3));
				var _Row3 = Sqlite.ColumnString(_pStmt, 3);
				var _c4 = Sqlite3.sqlite3_column_type(_pStmt, 4);
				if (_c4 != 3)
					throw new Exception(String.Format("sqlite3_column_type error: {0}", _c4));
				var _Row4 = Sqlite.ColumnString(_pStmt, 4);
				var _c5 = Sqlite3.sqlite3_column_type(_pStmt, 5);
				if (_c5 != 1)
					throw new Exception(String.Format("sqlite3_column_type error: {0}", _c5));
				var _Row5 = Sqlite3.sqlite3_column_int(_pStmt, 5);
				// Constructor arguments follow SELECT column order; swapping two int columns would
				// compile but mix up their meanings.
				var _ret = new StillImageMaster.Row(_Row0, _Row1, _Row2, _Row3, _Row4, _Row5);
				_step = Sqlite3.sqlite3_step(_pStmt);
				if (_step != 101)
					throw new Exception("multiple rows are selected");
				return _ret;
			}
			finally {
				Sqlite3.sqlite3_finalize(_pStmt);
			}
		}
		/// <summary>
		/// Lazy reader over m_still_image. For example, "WHERE idol_id = ? ORDER BY number" with
		/// one int would list one idol's images in number order.
		/// </summary>
		public static IEnumerable<StillImageMaster.Row> Select(string cond = "", params object[] param) {
			var _db = Sqlite.DefaultDb;
			if (_db == IntPtr.Zero)
				yield break;
			IntPtr _pStmt = IntPtr.Zero;
			IntPtr _zTail = IntPtr.Zero;
			Sqlite.Prepare(_db, @"SELECT id, idol_id, number, still_asset_path, thumbnail_asset_path, story_side_id FROM m_still_image " + cond, out _pStmt, out _zTail);
			try {
				Sqlite.Bind(_pStmt, param);
				for (; ;) {
					var _step = Sqlite3.sqlite3_step(_pStmt);
					if (_step == 101)
						yield break;
					if (_step != 100)
						throw new Exception(String.Format("sqlite3_step error : {0}", _step));
					var _c0 = Sqlite3.sqlite3_column_type(_pStmt, 0);
					if (_c0 != 1)
						throw new Exception(String.Format("sqlite3_column_type error: {0}", _c0));
					var _Row0 = Sqlite3.sqlite3_column_int(_pStmt, 0);
					var _c1 = Sqlite3.sqlite3_column_type(_pStmt, 1);
					if (_c1 != 1)
						throw new Exception(String.Format("sqlite3_column_type error: {0}", _c1));
					var _Row1 = Sqlite3.sqlite3_column_int(_pStmt, 1);
					var _c2 = Sqlite3.sqlite3_column_type(_pStmt, 2);
					if (_c2 != 1)
						throw new Exception(String.Format("sqlite3_column_type error: {0}", _c2));
					var _Row2 = Sqlite3.sqlite3_column_int(_pStmt, 2);
					var _c3 = Sqlite3.sqlite3_column_type(_pStmt, 3);
					if (_c3 != 3)
						throw new Exception(String.Format("sqlite3_column_type error: {0}", _c3));
					var _Row3 = Sqlite.ColumnString(_pStmt, 3);
					var _c4 = Sqlite3.sqlite3_column_type(_pStmt, 4);
					if (_c4 != 3)
						throw new Exception(String.Format("sqlite3_column_type error: {0}", _c4));
					var _Row4 = Sqlite.ColumnString(_pStmt, 4);
					var _c5 = Sqlite3.sqlite3_column_type(_pStmt, 5);
					if (_c5 != 1)
						throw new Exception(String.Format("sqlite3_column_type error: {0}", _c5));
					var _Row5 = Sqlite3.sqlite3_column_int(_pStmt, 5);
					yield return new StillImageMaster.Row(_Row0, _Row1, _Row2, _Row3, _Row4, _Row5);
				}
			}
			finally {
				Sqlite3.sqlite3_finalize(_pStmt);
			}
		}
		/// <summary>
		/// Read-only view of one still image row, holding its ids, number and two asset path
		/// strings.
		/// </summary>
		public class Row {
			public readonly int Id;
			public readonly int IdolId;
			public readonly int Number;
			public readonly String StillAssetPath;
			public readonly String ThumbnailAssetPath;
			public readonly int StorySideId;

			public Row(int id, int idol_id, int number, String still_asset_path, String thumbnail_asset_path, int story_side_id) {
				Id = id;
				IdolId = idol_id;
				Number = number;
				StillAssetPath = still_asset_path;
				ThumbnailAssetPath = thumbnail_asset_path;
				StorySideId = story_side_id;
			}
		}
	}

	public static class StillImageAcquisitionRewardMaster {
		/// <summary>
		/// Keyed by the exact acquisition total, so it returns null for totals that have no reward
		/// row. If only 5 and 10 have rows, Get(7) returns null and does not round to a
		/// neighbouring total.
		/// </summary>
		public static StillImageAcquisitionRewardMaster.Row Get(int still_image_acquisition_total) {
			var _db = Sqlite.DefaultDb;
			if (_db == IntPtr.Zero)
				return null;
			IntPtr _pStmt = IntPtr.Zero;
			IntPtr _zTail = IntPtr.Zero;
			Sqlite.Prepare(_db, @"SELECT still_image_acquisition_total, item_type, item_id, item_grade, item_amount FROM m_still_image_acquisition_reward WHERE still_image_acquisition_total = ?", out _pStmt, out _zTail);
			try {
				Sqlite.BindInt(_pStmt, 1, still_image_acquisition_total);
				var _step = Sqlite3.sqlite3_step(_pStmt);
				if (_step == 101)
					return null;
				if (_step != 100)
					throw new Exception(String.Format("sqlite3_step error : {0}", _step));
				var _c0 = Sqlite3.sqlite3_column_type(_pStmt, 0);
				if (_c0 != 1)
					throw new Exception(String.Format("sqlite3_column_type error: {0}", _c0));
				var _Row0 = Sqlite3.sqlite3_column_int(_pStmt, 0);
				var _c1 = Sqlite3.sqlite3_column_type(_pStmt, 1);
				if (_c1 != 1)
					throw new Exception(String.Format("sqlite3_column_type error: {0}", _c1));
				var _Row1 = (ItemType)Sqlite3.sqlite3_column_int(_pStmt, 1);
				var _c2 = Sqlite3.sqlite3_column_type(_pStmt, 2);
				// A nullable column: storage type 5 (SQLITE_NULL) becomes null, type 1 is read as
				// an int, and anything else, such as the text '3', throws.
				int?_Row2;
				switch(_c2) {
				case 5:
					_Row2 = null;
					break;
				case 1:
					_Row2 = Sqlite3.sqlite3_column_int(_pStmt, 2);
					break;
				default:
					throw new Exception(String.Format("sqlite3_column_type error: {0}", _c2));
				}
				var _c3 = Sqlite3.sqlite3_column_type(_pStmt, 3);
				// item_grade follows the same NULL-or-integer rule as item_id, so either can be
				// absent independently of the other.
				int?_Row3;
				switch(_c3) {
				case 5:
					_Row3 = null;
					break;
				case 1:
					_Row3 = Sqlite3.sqlite3_column_int(_pStmt, 3);
					break;
				default:
					throw new Exception(String.Format("sqlite3_column_type error: {0}", _c3));
				}
				var _c4 = Sqlite3.sqlite3_column_type(_pStmt, 4);
				// item_amount is not nullable, so a NULL amount throws even though the two columns
				// before it may be NULL.
				if (_c4 != 1)
					throw new Exception(String.Format("sqlite3_column_type error: {0}", _c4));
				var _Row4 = Sqlite3.sqlite3_column_int(_pStmt, 4);
				var _ret = new StillImageAcquisitionRewardMaster.Row(_Row0, _Row1, _Row2, _Row3, _Row4);
				_step = Sqlite3.sqlite3_step(_pStmt);
				if (_step != 101)
					throw new Exception("multiple rows are selected");
				return _ret;
			}
			finally {
				Sqlite3.sqlite3_finalize(_pStmt);
			}
		}
		/// <summary>
		/// Lazy reader over m_still_image_acquisition_reward. For example, "WHERE
		/// still_image_acquisition_total &lt;= ? ORDER BY still_image_acquisition_total" with a
		/// count of 12 would yield every reward threshold reached by that count.
		/// </summary>
		public static IEnumerable<StillImageAcquisitionRewardMaster.Row> Select(string cond = "", params object[] param) {
			var _db = Sqlite.DefaultDb;
			if (_db == IntPtr.Zero)
				yield break;
			IntPtr _pStmt = IntPtr.Zero;
			IntPtr _zTail = IntPtr.Zero;
			Sqlite.Prepare(_db, @"SELECT still_image_acquisition_total, item_type, item_id, item_grade, item_amount FROM m_still_image_acquisition_reward " + cond, out _pStmt, out _zTail);
			try {
				Sqlite.Bind(_pStmt, param);
				for (; ;) {
					var _step = Sqlite3.sqlite3_step(_pStmt);
					if (_step == 101)
						yield break;
					if (_step != 100)
						throw new Exception(String.Format("sqlite3_step error : {0}", _step));
					var _c0 = Sqlite3.sqlite3_column_type(_pStmt, 0);
					if (_c0 != 1)
						throw new Exception(String.Format("sqlite3_column_type error: {0}", _c0));
					var _Row0 = Sqlite3.sqlite3_column_int(_pStmt, 0);
					var _c1 = Sqlite3.sqlite3_column_type(_pStmt, 1);
					if (_c1 != 1)
						throw new Exception(String.Format("sqlite3_column_type error: {0}", _c1));
					var _Row1 = (ItemType)Sqlite3.sqlite3_column_int(_pStmt, 1);
					var _c2 = Sqlite3.sqlite3_column_type(_pStmt, 2);
					// Applies the same NULL-or-integer switch as Get, so both readers map a NULL
					// item_id to null rather than 0.
					int?_Row2;
					switch(_c2) {
					case 5:
						_Row2 = null;
						break;
					case 1:
						_Row2 = Sqlite3.sqlite3_column_int(_pStmt, 2);
						break;
					default:
						throw new Exception(String.Format("sqlite3_column_type error: {0}", _c2));
					}
					var _c3 = Sqlite3.sqlite3_column_type(_pStmt, 3);
					int?_Row3;
					switch(_c3) {
					case 5:
						_Row3 = null;
						break;
					case 1:
						_Row3 = Sqlite3.sqlite3_column_int(_pStmt, 3);
						break;
					default:
						throw new Exception(String.Format("sqlite3_column_type error: {0}", _c3));
					}
					var _c4 = Sqlite3.sqlite3_column_type(_pStmt, 4);
					if (_c4 != 1)
						throw new Exception(String.Format("sqlite3_column_type error: {0}", _c4));
					var _Row4 = Sqlite3.sqlite3_column_int(_pStmt, 4);
					yield return new StillImageAcquisitionRewardMaster.Row(_Row0, _Row1, _Row2, _Row3, _Row4);
				}
			}
			finally {
				Sqlite3.sqlite3_finalize(_pStmt);
			}
		}
		/// <summary>
		/// ItemId and ItemGrade are int?, so a NULL in the table stays distinct from a stored 0;
		/// ItemType and ItemAmount are always present.
		/// </summary>
		public class Row {
			public readonly int StillImageAcquisitionTotal;
			public readonly ItemType ItemType;
			public readonly int? ItemId;
			public readonly int? ItemGrade;
			public readonly int ItemAmount;

			public Row(int still_image_acquisition_total, ItemType item_type, int? item_id, int? item_grade, int item_amount) {
				StillImageAcquisitionTotal = still_image_acquisition_total;
				ItemType = item_type;
				ItemId = item_id;
				ItemGrade = item_grade;
				ItemAmount = item_amount;
			}
		}
	}
}
