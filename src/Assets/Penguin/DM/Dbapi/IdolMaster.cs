/*
 * Maps the m_idol table onto an immutable thirty-field Row, filled from a SELECT whose column list
 * fixes the position of each value. Get fetches the single row with a given id, and Select lazily
 * yields the rows that match a SQL tail supplied by the caller. Both follow one read sequence. It
 * checks the storage type of each column before reading it, passes some text columns through
 * SelmeVel.Dic.Get and casts the idol_group integer to IdolGroup. A type mismatch, a failed step
 * or, for Get, a second matching row throws System.Exception, and the prepared statement is
 * finalized in a finally block.
 */
namespace Penguin.DM.Dbapi {
public static class IdolMaster {
  /// <summary>
  /// Read-only snapshot of one m_idol row. Every field is readonly and set once by the constructor,
  /// so a Row cannot change after Get or Select hands it out.
  /// </summary>
  public class Row {
    public readonly int Id;
    /// <summary>
    /// Stored exactly as read from the column, as are the colour, voice and asset path strings.
    /// Only the fields noted below go through SelmeVel.Dic.Get.
    /// </summary>
    public readonly string ResourceIdName;
    /// <summary>
    /// Holds the result of SelmeVel.Dic.Get applied to the stored name text, not the raw column
    /// value. The same holds for Description and for every profile field from CharactorVoiceActor
    /// through Hometown except BirthMonth and BirthDay.
    /// </summary>
    public readonly string Name;
    public readonly string Description;
    /// <summary>
    /// Comes from an integer column through a plain enum cast. The cast accepts any int, so a value
    /// with no named IdolGroup member still produces a Row.
    /// </summary>
    public readonly IdolGroup IdolGroup;
    public readonly string ThemeColor;
    public readonly string SubColor;
    public readonly int DefaultBackgroundId;
    public readonly string WaitingVoiceMotionId;
    public readonly int DisplayPriority;
    public readonly string GameSettingVoiceCue;
    public readonly string LiveSettingVoiceCue;
    public readonly string NameImageAssetPath;
    public readonly string EnglishNameImageAssetPath;
    public readonly string SilhouetteImageAssetPath;
    public readonly string ThumbnailSmallAssetPath;
    public readonly string ThumbnailSmallAlphaAssetPath;
    public readonly string ThumbnailMediumAssetPath;
    public readonly string ThumbnailLargeAssetPath;
    public readonly string CharactorVoiceActor;
    public readonly string Height;
    public readonly string Weight;
    public readonly string BloodType;
    public readonly string Birthday;
    /// <summary>
    /// BirthMonth and BirthDay are read as integers, apart from the Birthday text, which goes
    /// through SelmeVel.Dic.Get. Nothing here checks that the three agree.
    /// </summary>
    public readonly int BirthMonth;
    public readonly int BirthDay;
    public readonly string Constellation;
    public readonly string Instruments;
    public readonly string Hobby;
    public readonly string Hometown;
    /// <summary>
    /// Parameters are positional and mirror the SELECT column order, and Get and Select pass _v0 to
    /// _v29 in that order. Adding or reordering a column therefore means changing the field list,
    /// this signature, both SQL strings and both read sequences together. Many neighbouring
    /// parameters share the type string, so a swap would still compile.
    /// </summary>
    public Row(
      int id,
      string resource_id_name,
      string name,
      string description,
      IdolGroup idol_group,
      string theme_color,
      string sub_color,
      int default_background_id,
      string waiting_voice_motion_id,
      int display_priority,
      string game_setting_voice_cue,
      string live_setting_voice_cue,
      string name_image_asset_path,
      string english_name_image_asset_path,
      string silhouette_image_asset_path,
      string thumbnail_small_asset_path,
      string thumbnail_small_alpha_asset_path,
      string thumbnail_medium_asset_path,
      string thumbnail_large_asset_path,
      string charactor_voice_actor,
      string height,
      string weight,
      string blood_type,
      string birthday,
      int birth_month,
      int birth_day,
      string constellation,
      string instruments,
      string hobby,
      string hometown
    ) {
      Id = id;
      ResourceIdName = resource_id_name;
      Name = name;
      Description = description;
      IdolGroup = idol_group;
      ThemeColor = theme_color;
      SubColor = sub_color;
      DefaultBackgroundId = default_background_id;
      WaitingVoiceMotionId = waiting_voice_motion_id;
      DisplayPriority = display_priority;
      GameSettingVoiceCue = game_setting_voice_cue;
      LiveSettingVoiceCue = live_setting_voice_cue;
      NameImageAssetPath = name_image_asset_path;
      EnglishNameImageAssetPath = english_name_image_asset_path;
      SilhouetteImageAssetPath = silhouette_image_asset_path;
      ThumbnailSmallAssetPath = thumbnail_small_asset_path;
      ThumbnailSmallAlphaAssetPath = thumbnail_small_alpha_asset_path;
      ThumbnailMediumAssetPath = thumbnail_medium_asset_path;
      ThumbnailLargeAssetPath = thumbnail_large_asset_path;
      CharactorVoiceActor = charactor_voice_actor;
      Height = height;
      Weight = weight;
      BloodType = blood_type;
      Birthday = birthday;
      BirthMonth = birth_month;
      BirthDay = birth_day;
      Constellation = constellation;
      Instruments = instruments;
      Hobby = hobby;
      Hometown = hometown;
    }
  }
  /// <summary>
  /// Returns the m_idol row whose id equals the argument, or null when SelmeVel.Sqlite.DefaultDb is
  /// IntPtr.Zero or no row matches. For example, Get(12) binds 12 to the placeholder. One matching
  /// row becomes a Row, zero rows give null, and two rows throw after the first has been fully
  /// read.
  /// </summary>
  public static Row Get(int id) {
    var _db = SelmeVel.Sqlite.DefaultDb;
    if (_db == System.IntPtr.Zero) {
      return null;
    }
    var _stmt = System.IntPtr.Zero;
    var _tail = System.IntPtr.Zero;
    // The column list here fixes indices 0 to 29, which every sqlite3_column_type and read call
    // below relies on. It has to stay identical to the query text in Select.
    SelmeVel.Sqlite.Prepare(_db, "SELECT id, resource_id_name, name, description, idol_group, theme_color, sub_color, default_background_id, waiting_voice_motion_id, display_priority, game_setting_voice_cue, live_setting_voice_cue, name_image_asset_path, english_name_image_asset_path, silhouette_image_asset_path, thumbnail_small_asset_path, thumbnail_small_alpha_asset_path, thumbnail_medium_asset_path, thumbnail_large_asset_path, charactor_voice_actor, height, weight, blood_type, birthday, birth_month, birth_day, constellation, instruments, hobby, hometown FROM m_idol WHERE id = ?", out _stmt, out _tail);
    try {
      // SQLite numbers placeholders from 1, so index 1 is the single ? in the WHERE clause.
      SelmeVel.Sqlite.BindInt(_stmt, 1, id);
      // The first step decides the outcome. SQLITE_DONE means no matching row, SQLITE_ROW means
      // data is ready, and any other code is an error reported in the exception message.
      var _step = Forfeit.Sqlite3.sqlite3_step(_stmt);
      if (_step == Forfeit.Sqlite3.SQLITE_DONE) {
        return null;
      }
      if (_step != Forfeit.Sqlite3.SQLITE_ROW) {
        throw new System.Exception(string.Format("sqlite3_step error : {0}", _step));
      }
      // Each column is type-checked before it is read. A NULL value reports SQLITE_NULL and fails
      // the check, so every one of the thirty columns must hold a non-NULL value of the expected
      // storage class. Otherwise the whole lookup throws rather than returning a partly filled
      // Row.
      var _c0 = Forfeit.Sqlite3.sqlite3_column_type(_stmt, 0);
      if (_c0 != Forfeit.Sqlite3.SQLITE_INTEGER) {
        throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c0));
      }
      var _v0 = Forfeit.Sqlite3.sqlite3_column_int(_stmt, 0);
      var _c1 = Forfeit.Sqlite3.sqlite3_column_type(_stmt, 1);
      if (_c1 != Forfeit.Sqlite3.SQLITE_TEXT) {
        throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c1));
      }
      // resource_id_name is taken as stored, with no SelmeVel.Dic.Get lookup, unlike the name and
      // description columns that follow.
      var _v1 = SelmeVel.Sqlite.ColumnString(_stmt, 1);
      var _c2 = Forfeit.Sqlite3.sqlite3_column_type(_stmt, 2);
      if (_c2 != Forfeit.Sqlite3.SQLITE_TEXT) {
        throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c2));
      }
      // The name text is not kept raw. The string read from the column is passed to
      // SelmeVel.Dic.Get, and the Row keeps whatever that call returns.
      var _v2 = SelmeVel.Dic.Get(SelmeVel.Sqlite.ColumnString(_stmt, 2));
      var _c3 = Forfeit.Sqlite3.sqlite3_column_type(_stmt, 3);
      if (_c3 != Forfeit.Sqlite3.SQLITE_TEXT) {
        throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c3));
      }
      var _v3 = SelmeVel.Dic.Get(SelmeVel.Sqlite.ColumnString(_stmt, 3));
      var _c4 = Forfeit.Sqlite3.sqlite3_column_type(_stmt, 4);
      if (_c4 != Forfeit.Sqlite3.SQLITE_INTEGER) {
        throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c4));
      }
      // The integer is cast straight to IdolGroup. The cast itself rejects nothing, so only the
      // storage-type check above guards this column.
      var _v4 = (IdolGroup)Forfeit.Sqlite3.sqlite3_column_int(_stmt, 4);
      var _c5 = Forfeit.Sqlite3.sqlite3_column_type(_stmt, 5);
      if (_c5 != Forfeit.Sqlite3.SQLITE_TEXT) {
        throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c5));
      }
      var _v5 = SelmeVel.Sqlite.ColumnString(_stmt, 5);
      var _c6 = Forfeit.Sqlite3.sqlite3_column_type(_stmt, 6);
      if (_c6 != Forfeit.Sqlite3.SQLITE_TEXT) {
        throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c6));
      }
      var _v6 = SelmeVel.Sqlite.ColumnString(_stmt, 6);
      var _c7 = Forfeit.Sqlite3.sqlite3_column_type(_stmt, 7);
      if (_c7 != Forfeit.Sqlite3.SQLITE_INTEGER) {
        throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c7));
      }
      // Integer columns are read with sqlite3_column_int, which returns 32 bits. SQLite truncates
      // a stored value wider than that to its lower 32 bits.
      var _v7 = Forfeit.Sqlite3.sqlite3_column_int(_stmt, 7);
      var _c8 = Forfeit.Sqlite3.sqlite3_column_type(_stmt, 8);
      if (_c8 != Forfeit.Sqlite3.SQLITE_TEXT) {
        throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c8));
      }
      var _v8 = SelmeVel.Sqlite.ColumnString(_stmt, 8);
      var _c9 = Forfeit.Sqlite3.sqlite3_column_type(_stmt, 9);
      if (_c9 != Forfeit.Sqlite3.SQLITE_INTEGER) {
        throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c9));
      }
      var _v9 = Forfeit.Sqlite3.sqlite3_column_int(_stmt, 9);
      var _c10 = Forfeit.Sqlite3.sqlite3_column_type(_stmt, 10);
      if (_c10 != Forfeit.Sqlite3.SQLITE_TEXT) {
        throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c10));
      }
      var _v10 = SelmeVel.Sqlite.ColumnString(_stmt, 10);
      var _c11 = Forfeit.Sqlite3.sqlite3_column_type(_stmt, 11);
      if (_c11 != Forfeit.Sqlite3.SQLITE_TEXT) {
        throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c11));
      }
      var _v11 = SelmeVel.Sqlite.ColumnString(_stmt, 11);
      var _c12 = Forfeit.Sqlite3.sqlite3_column_type(_stmt, 12);
      if (_c12 != Forfeit.Sqlite3.SQLITE_TEXT) {
        throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c12));
      }
      var _v12 = SelmeVel.Sqlite.ColumnString(_stmt, 12);
      var _c13 = Forfeit.Sqlite3.sqlite3_column_type(_stmt, 13);
      if (_c13 != Forfeit.Sqlite3.SQLITE_TEXT) {
        throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c13));
      }
      var _v13 = SelmeVel.Sqlite.ColumnString(_stmt, 13);
      var _c14 = Forfeit.Sqlite3.sqlite3_column_type(_stmt, 14);
      if (_c14 != Forfeit.Sqlite3.SQLITE_TEXT) {
        throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c14));
      }
      var _v14 = SelmeVel.Sqlite.ColumnString(_stmt, 14);
      var _c15 = Forfeit.Sqlite3.sqlite3_column_type(_stmt, 15);
      if (_c15 != Forfeit.Sqlite3.SQLITE_TEXT) {
        throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c15));
      }
      var _v15 = SelmeVel.Sqlite.ColumnString(_stmt, 15);
      var _c16 = Forfeit.Sqlite3.sqlite3_column_type(_stmt, 16);
      if (_c16 != Forfeit.Sqlite3.SQLITE_TEXT) {
        throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c16));
      }
      var _v16 = SelmeVel.Sqlite.ColumnString(_stmt, 16);
      var _c17 = Forfeit.Sqlite3.sqlite3_column_type(_stmt, 17);
      if (_c17 != Forfeit.Sqlite3.SQLITE_TEXT) {
        throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c17));
      }
      var _v17 = SelmeVel.Sqlite.ColumnString(_stmt, 17);
      var _c18 = Forfeit.Sqlite3.sqlite3_column_type(_stmt, 18);
      if (_c18 != Forfeit.Sqlite3.SQLITE_TEXT) {
        throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c18));
      }
      var _v18 = SelmeVel.Sqlite.ColumnString(_stmt, 18);
      var _c19 = Forfeit.Sqlite3.sqlite3_column_type(_stmt, 19);
      if (_c19 != Forfeit.Sqlite3.SQLITE_TEXT) {
        throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c19));
      }
      // From charactor_voice_actor through hometown, every text column goes through
      // SelmeVel.Dic.Get. birth_month and birth_day, at indices 24 and 25, are read as plain
      // integers.
      var _v19 = SelmeVel.Dic.Get(SelmeVel.Sqlite.ColumnString(_stmt, 19));
      var _c20 = Forfeit.Sqlite3.sqlite3_column_type(_stmt, 20);
      if (_c20 != Forfeit.Sqlite3.SQLITE_TEXT) {
        throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c20));
      }
      var _v20 = SelmeVel.Dic.Get(SelmeVel.Sqlite.ColumnString(_stmt, 20));
      var _c21 = Forfeit.Sqlite3.sqlite3_column_type(_stmt, 21);
      if (_c21 != Forfeit.Sqlite3.SQLITE_TEXT) {
        throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c21));
      }
      var _v21 = SelmeVel.Dic.Get(SelmeVel.Sqlite.ColumnString(_stmt, 21));
      var _c22 = Forfeit.Sqlite3.sqlite3_column_type(_stmt, 22);
      if (_c22 != Forfeit.Sqlite3.SQLITE_TEXT) {
        throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c22));
      }
      var _v22 = SelmeVel.Dic.Get(SelmeVel.Sqlite.ColumnString(_stmt, 22));
      var _c23 = Forfeit.Sqlite3.sqlite3_column_type(_stmt, 23);
      if (_c23 != Forfeit.Sqlite3.SQLITE_TEXT) {
        throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c23));
      }
      var _v23 = SelmeVel.Dic.Get(SelmeVel.Sqlite.ColumnString(_stmt, 23));
      var _c24 = Forfeit.Sqlite3.sqlite3_column_type(_stmt, 24);
      if (_c24 != Forfeit.Sqlite3.SQLITE_INTEGER) {
        throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c24));
      }
      // Index 24 is birth_month and index 25 is birth_day. Both are checked as SQLITE_INTEGER like
      // the other numeric columns, so a text value here throws.
      var _v24 = Forfeit.Sqlite3.sqlite3_column_int(_stmt, 24);
      var _c25 = Forfeit.Sqlite3.sqlite3_column_type(_stmt, 25);
      if (_c25 != Forfeit.Sqlite3.SQLITE_INTEGER) {
        throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c25));
      }
      var _v25 = Forfeit.Sqlite3.sqlite3_column_int(_stmt, 25);
      var _c26 = Forfeit.Sqlite3.sqlite3_column_type(_stmt, 26);
      if (_c26 != Forfeit.Sqlite3.SQLITE_TEXT) {
        throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c26));
      }
      var _v26 = SelmeVel.Dic.Get(SelmeVel.Sqlite.ColumnString(_stmt, 26));
      var _c27 = Forfeit.Sqlite3.sqlite3_column_type(_stmt, 27);
      if (_c27 != Forfeit.Sqlite3.SQLITE_TEXT) {
        throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c27));
      }
      var _v27 = SelmeVel.Dic.Get(SelmeVel.Sqlite.ColumnString(_stmt, 27));
      var _c28 = Forfeit.Sqlite3.sqlite3_column_type(_stmt, 28);
      if (_c28 != Forfeit.Sqlite3.SQLITE_TEXT) {
        throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c28));
      }
      var _v28 = SelmeVel.Dic.Get(SelmeVel.Sqlite.ColumnString(_stmt, 28));
      var _c29 = Forfeit.Sqlite3.sqlite3_column_type(_stmt, 29);
      if (_c29 != Forfeit.Sqlite3.SQLITE_TEXT) {
        throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c29));
      }
      var _v29 = SelmeVel.Dic.Get(SelmeVel.Sqlite.ColumnString(_stmt, 29));
      // A second step must report SQLITE_DONE. Another row means the id matched more than once,
      // and the method throws instead of returning the first row.
      _step = Forfeit.Sqlite3.sqlite3_step(_stmt);
      if(_step != Forfeit.Sqlite3.SQLITE_DONE) {
        throw new System.Exception("multiple rows are selected");
      }
      // The arguments follow column order exactly, matching the parameter list of the Row
      // constructor.
      return new Row(_v0, _v1, _v2, _v3, _v4, _v5, _v6, _v7, _v8, _v9, _v10, _v11, _v12, _v13, _v14, _v15, _v16, _v17, _v18, _v19, _v20, _v21, _v22, _v23, _v24, _v25, _v26, _v27, _v28, _v29);
    }
    finally {
      // Runs on every exit once the try block is entered, including the null return for no match
      // and each thrown exception, so the prepared statement is released.
      Forfeit.Sqlite3.sqlite3_finalize(_stmt);
    }
  }
  /// <summary>
  /// Lazily yields the m_idol rows that match cond. Because this is an iterator, the handle check,
  /// preparation and binding happen only when enumeration begins, and each Row is built as the
  /// caller advances. The default empty cond selects the whole table. Otherwise cond is appended
  /// after "FROM m_idol " and its trailing space, so a caller might pass "WHERE idol_group = ?"
  /// with one value in param.
  /// </summary>
  public static System.Collections.Generic.IEnumerable<Row> Select(string cond = "", params object[] param) {
    var _db = SelmeVel.Sqlite.DefaultDb;
    // With no database handle the sequence is empty rather than null, so callers can enumerate it
    // without a check.
    if (_db == System.IntPtr.Zero) {
      yield break;
    }
    var _pStmt = System.IntPtr.Zero;
    var _zTail = System.IntPtr.Zero;
    SelmeVel.Sqlite.Prepare(_db, "SELECT id, resource_id_name, name, description, idol_group, theme_color, sub_color, default_background_id, waiting_voice_motion_id, display_priority, game_setting_voice_cue, live_setting_voice_cue, name_image_asset_path, english_name_image_asset_path, silhouette_image_asset_path, thumbnail_small_asset_path, thumbnail_small_alpha_asset_path, thumbnail_medium_asset_path, thumbnail_large_asset_path, charactor_voice_actor, height, weight, blood_type, birthday, birth_month, birth_day, constellation, instruments, hobby, hometown FROM m_idol " + cond, out _pStmt, out _zTail);
    try {
      // param is handed to SelmeVel.Sqlite.Bind as one array, so the number and order of its
      // values have to match the ? placeholders written in cond.
      SelmeVel.Sqlite.Bind(_pStmt, param);
      for (;;) {
        // Each pass steps once. SQLITE_DONE ends the sequence normally, SQLITE_ROW is decoded into
        // one Row, and any other code throws with that code in the message.
        var _step = Forfeit.Sqlite3.sqlite3_step(_pStmt);
        if (_step == Forfeit.Sqlite3.SQLITE_DONE) {
          yield break;
        }
        if (_step != Forfeit.Sqlite3.SQLITE_ROW) {
          throw new System.Exception(string.Format("sqlite3_step error : {0}", _step));
        }
            // The decoding below repeats Get column for column, with the same type checks,
            // SelmeVel.Dic.Get lookups and IdolGroup cast. A change to either read sequence has to
            // be copied to the other for both methods to build identical Rows.
            var _c0 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 0);
            if (_c0 != Forfeit.Sqlite3.SQLITE_INTEGER) {
              throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c0));
            }
            var _v0 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 0);
            var _c1 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 1);
            if (_c1 != Forfeit.Sqlite3.SQLITE_TEXT) {
              throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c1));
            }
            var _v1 = SelmeVel.Sqlite.ColumnString(_pStmt, 1);
            var _c2 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 2);
            if (_c2 != Forfeit.Sqlite3.SQLITE_TEXT) {
              throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c2));
            }
            var _v2 = SelmeVel.Dic.Get(SelmeVel.Sqlite.ColumnString(_pStmt, 2));
            var _c3 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 3);
            if (_c3 != Forfeit.Sqlite3.SQLITE_TEXT) {
              throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c3));
            }
            var _v3 = SelmeVel.Dic.Get(SelmeVel.Sqlite.ColumnString(_pStmt, 3));
            var _c4 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 4);
            if (_c4 != Forfeit.Sqlite3.SQLITE_INTEGER) {
              throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c4));
            }
            // As in Get, the idol_group integer becomes an IdolGroup without any check that the
            // value names a member.
            var _v4 = (IdolGroup)Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 4);
            var _c5 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 5);
            if (_c5 != Forfeit.Sqlite3.SQLITE_TEXT) {
              throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c5));
            }
            var _v5 = SelmeVel.Sqlite.ColumnString(_pStmt, 5);
            var _c6 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 6);
            if (_c6 != Forfeit.Sqlite3.SQLITE_TEXT) {
              throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c6));
            }
            var _v6 = SelmeVel.Sqlite.ColumnString(_pStmt, 6);
            var _c7 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 7);
            if (_c7 != Forfeit.Sqlite3.SQLITE_INTEGER) {
              throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c7));
            }
            var _v7 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 7);
            var _c8 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 8);
            if (_c8 != Forfeit.Sqlite3.SQLITE_TEXT) {
              throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c8));
            }
            var _v8 = SelmeVel.Sqlite.ColumnString(_pStmt, 8);
            var _c9 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 9);
            if (_c9 != Forfeit.Sqlite3.SQLITE_INTEGER) {
              throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c9));
            }
            var _v9 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 9);
            var _c10 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 10);
            if (_c10 != Forfeit.Sqlite3.SQLITE_TEXT) {
              throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c10));
            }
            var _v10 = SelmeVel.Sqlite.ColumnString(_pStmt, 10);
            var _c11 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 11);
            if (_c11 != Forfeit.Sqlite3.SQLITE_TEXT) {
              throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c11));
            }
            var _v11 = SelmeVel.Sqlite.ColumnString(_pStmt, 11);
            var _c12 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 12);
            if (_c12 != Forfeit.Sqlite3.SQLITE_TEXT) {
              throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c12));
            }
            var _v12 = SelmeVel.Sqlite.ColumnString(_pStmt, 12);
            var _c13 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 13);
            if (_c13 != Forfeit.Sqlite3.SQLITE_TEXT) {
              throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c13));
            }
            var _v13 = SelmeVel.Sqlite.ColumnString(_pStmt, 13);
            var _c14 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 14);
            if (_c14 != Forfeit.Sqlite3.SQLITE_TEXT) {
              throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c14));
            }
            var _v14 = SelmeVel.Sqlite.ColumnString(_pStmt, 14);
            var _c15 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 15);
            if (_c15 != Forfeit.Sqlite3.SQLITE_TEXT) {
              throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c15));
            }
            var _v15 = SelmeVel.Sqlite.ColumnString(_pStmt, 15);
            var _c16 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 16);
            if (_c16 != Forfeit.Sqlite3.SQLITE_TEXT) {
              throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c16));
            }
            var _v16 = SelmeVel.Sqlite.ColumnString(_pStmt, 16);
            var _c17 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 17);
            if (_c17 != Forfeit.Sqlite3.SQLITE_TEXT) {
              throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c17));
            }
            var _v17 = SelmeVel.Sqlite.ColumnString(_pStmt, 17);
            var _c18 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 18);
            if (_c18 != Forfeit.Sqlite3.SQLITE_TEXT) {
              throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c18));
            }
            var _v18 = SelmeVel.Sqlite.ColumnString(_pStmt, 18);
            var _c19 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 19);
            if (_c19 != Forfeit.Sqlite3.SQLITE_TEXT) {
              throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c19));
            }
            var _v19 = SelmeVel.Dic.Get(SelmeVel.Sqlite.ColumnString(_pStmt, 19));
            var _c20 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 20);
            if (_c20 != Forfeit.Sqlite3.SQLITE_TEXT) {
              throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c20));
            }
            var _v20 = SelmeVel.Dic.Get(SelmeVel.Sqlite.ColumnString(_pStmt, 20));
            var _c21 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 21);
            if (_c21 != Forfeit.Sqlite3.SQLITE_TEXT) {
              throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c21));
            }
            var _v21 = SelmeVel.Dic.Get(SelmeVel.Sqlite.ColumnString(_pStmt, 21));
            var _c22 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 22);
            if (_c22 != Forfeit.Sqlite3.SQLITE_TEXT) {
              throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c22));
            }
            var _v22 = SelmeVel.Dic.Get(SelmeVel.Sqlite.ColumnString(_pStmt, 22));
            var _c23 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 23);
            if (_c23 != Forfeit.Sqlite3.SQLITE_TEXT) {
              throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c23));
            }
            var _v23 = SelmeVel.Dic.Get(SelmeVel.Sqlite.ColumnString(_pStmt, 23));
            var _c24 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 24);
            if (_c24 != Forfeit.Sqlite3.SQLITE_INTEGER) {
              throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c24));
            }
            // birth_month and birth_day are read as integers here too, with no range check, so a
            // stored 13 or 0 reaches the Row unchanged.
            var _v24 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 24);
            var _c25 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 25);
            if (_c25 != Forfeit.Sqlite3.SQLITE_INTEGER) {
              throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c25));
            }
            var _v25 = Forfeit.Sqlite3.sqlite3_column_int(_pStmt, 25);
            var _c26 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 26);
            if (_c26 != Forfeit.Sqlite3.SQLITE_TEXT) {
              throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c26));
            }
            var _v26 = SelmeVel.Dic.Get(SelmeVel.Sqlite.ColumnString(_pStmt, 26));
            var _c27 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 27);
            if (_c27 != Forfeit.Sqlite3.SQLITE_TEXT) {
              throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c27));
            }
            var _v27 = SelmeVel.Dic.Get(SelmeVel.Sqlite.ColumnString(_pStmt, 27));
            var _c28 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 28);
            if (_c28 != Forfeit.Sqlite3.SQLITE_TEXT) {
              throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c28));
            }
            var _v28 = SelmeVel.Dic.Get(SelmeVel.Sqlite.ColumnString(_pStmt, 28));
            var _c29 = Forfeit.Sqlite3.sqlite3_column_type(_pStmt, 29);
            if (_c29 != Forfeit.Sqlite3.SQLITE_TEXT) {
              throw new System.Exception(string.Format("sqlite3_column_type error: {0}", _c29));
            }
            var _v29 = SelmeVel.Dic.Get(SelmeVel.Sqlite.ColumnString(_pStmt, 29));
        // yield return suspends the loop while the statement still sits on the current row. The
        // next MoveNext resumes here and steps again. A caller that breaks out of foreach disposes
        // the enumerator, which runs the finally block.
        yield return new Row(_v0, _v1, _v2, _v3, _v4, _v5, _v6, _v7, _v8, _v9, _v10, _v11, _v12, _v13, _v14, _v15, _v16, _v17, _v18, _v19, _v20, _v21, _v22, _v23, _v24, _v25, _v26, _v27, _v28, _v29);
      }
    }
    finally {
      // Finalizes the statement when the loop reaches SQLITE_DONE, when any check throws, or when
      // the enumerator is disposed before the end.
      Forfeit.Sqlite3.sqlite3_finalize(_pStmt);
    }
  }
}
}
