
/*
 * Wraps a LocalStorage key-value store in typed static properties, one per saved setting, flag or
 * text, each bound to a key string identical to its own name. A getter first asks HasKey and
 * returns null when the key is absent, otherwise the value from GetInt or GetString; that is why
 * every property is nullable, either int? or string. A setter mirrors this: a non-null value goes
 * to SetInt or SetString, while null is expressed by DeleteKey. Clear runs that same DeleteKey
 * over all 58 keys in declaration order. The class holds no state of its own, so each access goes
 * straight to LocalStorage.
 */
namespace SelmeVel
{
    /// <summary>
    /// Static and field-free, so no setup or call order is needed before use. Each key string is
    /// written out five times per property: in HasKey, in the Get call, in the Set call, in the
    /// setter's DeleteKey and in the DeleteKey inside Clear. All five must carry identical text, or
    /// a saved value would read back as null or would survive Clear.
    /// </summary>
    public static class PeLocalStorage
    {
        /// <summary>
        /// The nullable int gives callers three visible states: null when nothing is saved under
        /// the key, 0 when zero was saved, and any other saved number. Traced: FirstHomeViewed = 1
        /// stores 1 and the getter then returns 1; FirstHomeViewed = null removes the key and the
        /// getter returns null again.
        /// </summary>
        public static int? FirstHomeViewed
        {
            // Each read makes two store calls, HasKey and then GetInt, and nothing is cached, so
            // code that polls this property in a loop repeats both calls on every pass.
            get
            {
                // The presence test is what separates never saved from saved as 0; without it an
                // absent key would come back as GetInt's fallback, 0 here, and look exactly like a
                // stored zero.
                if(LocalStorage.HasKey("FirstHomeViewed"))
                {
                    // The 0 is only GetInt's fallback argument; since HasKey has just reported the
                    // key present, the number callers get here is the stored one.
                    return LocalStorage.GetInt("FirstHomeViewed", 0);
                }
                else
                {
                    // Null is the sole signal of absence; callers that want a default have to
                    // supply it themselves, for example FirstHomeViewed ?? 0.
                    return null;
                }
            }
            // The setter hands every assignment to LocalStorage immediately and does not compare
            // it with the current value, so writing the same number twice makes two SetInt calls.
            set
            {
                // Only null is routed to deletion; every int, including 0 and negatives, is
                // written, since this class has no range check.
                if(value != null)
                {
                    // The explicit cast unwraps the int?; the null test above is what keeps it
                    // from throwing InvalidOperationException.
                    LocalStorage.SetInt("FirstHomeViewed", (int) value);
                }
                else
                {
                    // Removal rather than a sentinel write is how null is saved, so assigning null
                    // leaves the store in the state the getter reads as null, and null
                    // round-trips.
                    LocalStorage.DeleteKey("FirstHomeViewed");
                }
            }
        }

        // ・コンテンツボードのフィルター・ソータの選択保存
        public static string ContentBoardFilterSorter
        {
            // String properties follow the int pattern, but because string is already nullable,
            // null is reserved for absence while an empty string is an ordinary value that the
            // setter writes.
            get
            {
                // If this check were dropped, an absent key would come back as string.Empty from
                // the fallback below, and callers could no longer tell a missing selection from a
                // saved empty one.
                if(LocalStorage.HasKey("ContentBoardFilterSorter"))
                {
                    // The stored text is returned untouched; this class neither parses nor
                    // validates the filter and sort selection, so its format is whatever the
                    // caller last wrote.
                    return LocalStorage.GetString("ContentBoardFilterSorter", string.Empty);
                }
                else
                {
                    // Returning null here, not string.Empty, keeps absence distinct; code using
                    // the result should test for null before reading Length or calling string
                    // methods on it.
                    return null;
                }
            }
            // Each assignment is written through at once, with no batching and no comparison with
            // the stored text.
            set
            {
                // The test is for null only: an empty or whitespace-only string passes and is
                // stored as given.
                if(value != null)
                {
                    // value is known non-null here, so SetString receives the exact string the
                    // caller assigned.
                    LocalStorage.SetString("ContentBoardFilterSorter", value);
                }
                else
                {
                    // Deleting the key rather than storing an empty string keeps the getter's null
                    // meaning that nothing is saved.
                    LocalStorage.DeleteKey("ContentBoardFilterSorter");
                }
            }
        }

        // ・アイドル一覧（カード一覧）のフィルター・ソータの選択保存
        public static string CardListFilterSorter
        {
            // This property has its own key, so saving a card-list selection leaves
            // ContentBoardFilterSorter and the other filter-sorter keys unchanged; no property in
            // this class reads or writes another property's key.
            get
            {
                if(LocalStorage.HasKey("CardListFilterSorter"))
                {
                    return LocalStorage.GetString("CardListFilterSorter", string.Empty);
                }
                else
                {
                    return null;
                }
            }
            set
            {
                // As in every setter here, a null check alone decides between writing and
                // deleting; there is no other validation step.
                if(value != null)
                {
                    LocalStorage.SetString("CardListFilterSorter", value);
                }
                else
                {
                    // After this deletion the getter returns null until a new non-null value is
                    // assigned.
                    LocalStorage.DeleteKey("CardListFilterSorter");
                }
            }
        }

        // ・デッキカード選択のフィルター・ソータの選択保存
        public static string DeckCardSelectFilterSorter
        {
            // HasKey and GetString are called one after the other with no cache in between, so the
            // value seen comes from the store at the moment of the read.
            get
            {
                if(LocalStorage.HasKey("DeckCardSelectFilterSorter"))
                {
                    return LocalStorage.GetString("DeckCardSelectFilterSorter", string.Empty);
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if(value != null)
                {
                    LocalStorage.SetString("DeckCardSelectFilterSorter", value);
                }
                else
                {
                    LocalStorage.DeleteKey("DeckCardSelectFilterSorter");
                }
            }
        }

        // ・育成対象カードのランクアップのフィルター・ソータの選択保存
        public static string BaseCardGradeUpFilterSorter
        {
            // BaseCardGradeUpFilterSorter and BaseCardPowerUpFilterSorter use separate keys, so a
            // selection saved for one is never returned by the other.
            get
            {
                if(LocalStorage.HasKey("BaseCardGradeUpFilterSorter"))
                {
                    return LocalStorage.GetString("BaseCardGradeUpFilterSorter", string.Empty);
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if(value != null)
                {
                    // Writes under BaseCardGradeUpFilterSorter only; the HasKey, GetString and
                    // DeleteKey calls of this property and its line in Clear use the same literal.
                    LocalStorage.SetString("BaseCardGradeUpFilterSorter", value);
                }
                else
                {
                    LocalStorage.DeleteKey("BaseCardGradeUpFilterSorter");
                }
            }
        }

        // ・育成対象カードの強化のフィルター・ソータの選択保存
        public static string BaseCardPowerUpFilterSorter
        {
            // Its key differs from CardPowerUpFilterSorter's only by the Base prefix, yet they are
            // different strings and hold separate values.
            get
            {
                if(LocalStorage.HasKey("BaseCardPowerUpFilterSorter"))
                {
                    return LocalStorage.GetString("BaseCardPowerUpFilterSorter", string.Empty);
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if(value != null)
                {
                    LocalStorage.SetString("BaseCardPowerUpFilterSorter", value);
                }
                else
                {
                    LocalStorage.DeleteKey("BaseCardPowerUpFilterSorter");
                }
            }
        }

        // ・素材カード選択のフィルター・ソータの選択保存
        public static string CardPowerUpFilterSorter
        {
            get
            {
                if(LocalStorage.HasKey("CardPowerUpFilterSorter"))
                {
                    // Returned as stored; this class substitutes no default when the saved text is
                    // empty.
                    return LocalStorage.GetString("CardPowerUpFilterSorter", string.Empty);
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if(value != null)
                {
                    LocalStorage.SetString("CardPowerUpFilterSorter", value);
                }
                else
                {
                    LocalStorage.DeleteKey("CardPowerUpFilterSorter");
                }
            }
        }

        // ・メダル交換のフィルター・ソータの選択保存
        public static string MedalExchangeFilterSorter
        {
            // Nothing in this getter limits the length or content of the text it returns.
            get
            {
                if(LocalStorage.HasKey("MedalExchangeFilterSorter"))
                {
                    return LocalStorage.GetString("MedalExchangeFilterSorter", string.Empty);
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if(value != null)
                {
                    // Whatever string the caller supplies is saved verbatim, so any encoding of
                    // the filter and sort state is the caller's job.
                    LocalStorage.SetString("MedalExchangeFilterSorter", value);
                }
                else
                {
                    LocalStorage.DeleteKey("MedalExchangeFilterSorter");
                }
            }
        }

        // ・アルバム（イベント背景、サクセス背景、スチル）のフィルター・ソータの選択保存
        public static string AlbumFilterSorter
        {
            // Same presence-then-read sequence as the other string getters; a missing key yields
            // null, not the string.Empty fallback.
            get
            {
                if(LocalStorage.HasKey("AlbumFilterSorter"))
                {
                    return LocalStorage.GetString("AlbumFilterSorter", string.Empty);
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if(value != null)
                {
                    LocalStorage.SetString("AlbumFilterSorter", value);
                }
                else
                {
                    // Removing only this key leaves the other filter-sorter selections in place;
                    // Clear is the call that removes all of them together.
                    LocalStorage.DeleteKey("AlbumFilterSorter");
                }
            }
        }

        // ・背景画像取得のフィルター・ソータの選択保存
        public static string BackgroundFilterSorter
        {
            // Returns the last text written under this key, or null when the key was removed or
            // never written.
            get
            {
                if(LocalStorage.HasKey("BackgroundFilterSorter"))
                {
                    return LocalStorage.GetString("BackgroundFilterSorter", string.Empty);
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if(value != null)
                {
                    LocalStorage.SetString("BackgroundFilterSorter", value);
                }
                else
                {
                    LocalStorage.DeleteKey("BackgroundFilterSorter");
                }
            }
        }

        // ・スーツ取得のフィルター・ソータの選択保存
        public static string SuitFilterSorter
        {
            // Independent of BackgroundFilterSorter and StillFilterSorter; each getter checks and
            // reads only its own key.
            get
            {
                if(LocalStorage.HasKey("SuitFilterSorter"))
                {
                    return LocalStorage.GetString("SuitFilterSorter", string.Empty);
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if(value != null)
                {
                    LocalStorage.SetString("SuitFilterSorter", value);
                }
                else
                {
                    LocalStorage.DeleteKey("SuitFilterSorter");
                }
            }
        }

        // ・写真画像取得のフィルター・ソータの選択保存
        public static string StillFilterSorter
        {
            // Like the other filter-sorter getters, this one reports null for a missing key, so a
            // first visit with nothing saved is visible to the caller as null.
            get
            {
                if(LocalStorage.HasKey("StillFilterSorter"))
                {
                    return LocalStorage.GetString("StillFilterSorter", string.Empty);
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if(value != null)
                {
                    // Stored under StillFilterSorter only, so the album and background selections
                    // are not affected by this write.
                    LocalStorage.SetString("StillFilterSorter", value);
                }
                else
                {
                    LocalStorage.DeleteKey("StillFilterSorter");
                }
            }
        }

        // ・ガイド画面の閲覧済みステータス
        public static string GuideSceneReadStatus
        {
            // The read status is kept as one string; how several statuses are combined into it is
            // decided by the code that assigns it, not here.
            get
            {
                if(LocalStorage.HasKey("GuideSceneReadStatus"))
                {
                    return LocalStorage.GetString("GuideSceneReadStatus", string.Empty);
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if(value != null)
                {
                    LocalStorage.SetString("GuideSceneReadStatus", value);
                }
                else
                {
                    LocalStorage.DeleteKey("GuideSceneReadStatus");
                }
            }
        }

        // ・チュートリアルフラグ
        public static int? TutorialFlag
        {
            // Stored as an int rather than a bool, so any number can be saved; nothing here maps
            // it to true or false, and null means the key is absent.
            get
            {
                if(LocalStorage.HasKey("TutorialFlag"))
                {
                    return LocalStorage.GetInt("TutorialFlag", 0);
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if(value != null)
                {
                    // Example: TutorialFlag = 2 stores 2 through SetInt; no step restricts the
                    // value to 0 or 1.
                    LocalStorage.SetInt("TutorialFlag", (int) value);
                }
                else
                {
                    LocalStorage.DeleteKey("TutorialFlag");
                }
            }
        }

        // ・ミッションの見た件数
        public static string ReadMissionIds
        {
            // Kept as a single string; any splitting into separate ids is left to the caller, and
            // an empty string is written as a value, unlike null.
            get
            {
                if(LocalStorage.HasKey("ReadMissionIds"))
                {
                    return LocalStorage.GetString("ReadMissionIds", string.Empty);
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if(value != null)
                {
                    LocalStorage.SetString("ReadMissionIds", value);
                }
                else
                {
                    LocalStorage.DeleteKey("ReadMissionIds");
                }
            }
        }

        // ・音量BGM
        public static int? SoundVolumeMusic
        {
            // No clamping happens here: SoundVolumeMusic = 150 or SoundVolumeMusic = -1 is stored
            // as given, so any range limit has to be enforced by the code that assigns it.
            get
            {
                if(LocalStorage.HasKey("SoundVolumeMusic"))
                {
                    return LocalStorage.GetInt("SoundVolumeMusic", 0);
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if(value != null)
                {
                    // The getter turns only a missing key into null, so a saved 0 is reported
                    // through GetInt rather than as null, keeping a zero volume distinct from an
                    // unsaved one.
                    LocalStorage.SetInt("SoundVolumeMusic", (int) value);
                }
                else
                {
                    LocalStorage.DeleteKey("SoundVolumeMusic");
                }
            }
        }

        // ・音量SE
        public static int? SoundVolumeSe
        {
            // SoundVolumeSe, SoundVolumeVox and SoundVolumeMusic are independent keys; changing
            // one volume leaves the others as stored.
            get
            {
                if(LocalStorage.HasKey("SoundVolumeSe"))
                {
                    return LocalStorage.GetInt("SoundVolumeSe", 0);
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if(value != null)
                {
                    LocalStorage.SetInt("SoundVolumeSe", (int) value);
                }
                else
                {
                    LocalStorage.DeleteKey("SoundVolumeSe");
                }
            }
        }

        // ・音量Vox
        public static int? SoundVolumeVox
        {
            // Returns null until a voice volume has been saved, so callers reading it at startup
            // must choose their own starting value.
            get
            {
                if(LocalStorage.HasKey("SoundVolumeVox"))
                {
                    return LocalStorage.GetInt("SoundVolumeVox", 0);
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if(value != null)
                {
                    LocalStorage.SetInt("SoundVolumeVox", (int) value);
                }
                else
                {
                    LocalStorage.DeleteKey("SoundVolumeVox");
                }
            }
        }

        // ・ライブ時のBGM音量
        public static int? SoundVolumeLiveMusic
        {
            // The live-time volumes use their own keys, separate from SoundVolumeMusic,
            // SoundVolumeSe and SoundVolumeVox, so the two sets can hold different numbers.
            get
            {
                if(LocalStorage.HasKey("SoundVolumeLiveMusic"))
                {
                    return LocalStorage.GetInt("SoundVolumeLiveMusic", 0);
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if(value != null)
                {
                    LocalStorage.SetInt("SoundVolumeLiveMusic", (int) value);
                }
                else
                {
                    LocalStorage.DeleteKey("SoundVolumeLiveMusic");
                }
            }
        }

        // ・ライブ時のSE音量
        public static int? SoundVolumeLiveSe
        {
            // Reads only SoundVolumeLiveSe; the tap sound below is stored under a different key
            // and is not included in this value.
            get
            {
                if(LocalStorage.HasKey("SoundVolumeLiveSe"))
                {
                    return LocalStorage.GetInt("SoundVolumeLiveSe", 0);
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if(value != null)
                {
                    LocalStorage.SetInt("SoundVolumeLiveSe", (int) value);
                }
                else
                {
                    LocalStorage.DeleteKey("SoundVolumeLiveSe");
                }
            }
        }

        // ・ライブ時のTapSE音量
        public static int? SoundVolumeLiveTapSe
        {
            // SoundVolumeLiveTapSe is separate from SoundVolumeLiveSe, so setting one of these two
            // volumes leaves the other unchanged.
            get
            {
                if(LocalStorage.HasKey("SoundVolumeLiveTapSe"))
                {
                    return LocalStorage.GetInt("SoundVolumeLiveTapSe", 0);
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if(value != null)
                {
                    LocalStorage.SetInt("SoundVolumeLiveTapSe", (int) value);
                }
                else
                {
                    LocalStorage.DeleteKey("SoundVolumeLiveTapSe");
                }
            }
        }

        // ・ライブ時のVox音量
        public static int? SoundVolumeLiveVox
        {
            // Same shape as the other live volume getters: null for an absent key, otherwise the
            // stored int.
            get
            {
                if(LocalStorage.HasKey("SoundVolumeLiveVox"))
                {
                    return LocalStorage.GetInt("SoundVolumeLiveVox", 0);
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if(value != null)
                {
                    LocalStorage.SetInt("SoundVolumeLiveVox", (int) value);
                }
                else
                {
                    LocalStorage.DeleteKey("SoundVolumeLiveVox");
                }
            }
        }

        // ・LOVEタップの連打回数 横
        public static int? TapLoveHorizontalCount
        {
            // Horizontal and vertical counts are stored under separate keys; setting one does not
            // update the other.
            get
            {
                if(LocalStorage.HasKey("TapLoveHorizontalCount"))
                {
                    return LocalStorage.GetInt("TapLoveHorizontalCount", 0);
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if(value != null)
                {
                    LocalStorage.SetInt("TapLoveHorizontalCount", (int) value);
                }
                else
                {
                    LocalStorage.DeleteKey("TapLoveHorizontalCount");
                }
            }
        }

        // ・LOVEタップの連打回数 縦
        public static int? TapLoveVerticalCount
        {
            // Returns null until a vertical count has been saved, even if a horizontal count
            // exists.
            get
            {
                if(LocalStorage.HasKey("TapLoveVerticalCount"))
                {
                    return LocalStorage.GetInt("TapLoveVerticalCount", 0);
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if(value != null)
                {
                    LocalStorage.SetInt("TapLoveVerticalCount", (int) value);
                }
                else
                {
                    LocalStorage.DeleteKey("TapLoveVerticalCount");
                }
            }
        }

        // ・タップ制限時間
        public static int? LimitTapCount
        {
            // Stored and returned as a plain int; this class applies no unit conversion or limit
            // to it.
            get
            {
                if(LocalStorage.HasKey("LimitTapCount"))
                {
                    return LocalStorage.GetInt("LimitTapCount", 0);
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if(value != null)
                {
                    LocalStorage.SetInt("LimitTapCount", (int) value);
                }
                else
                {
                    LocalStorage.DeleteKey("LimitTapCount");
                }
            }
        }

        // ・LastTappedAt
        public static string LastTappedAt
        {
            // Kept as text; no date or time parsing happens here, so the caller chooses the format
            // when writing and must parse it when reading.
            get
            {
                if(LocalStorage.HasKey("LastTappedAt"))
                {
                    return LocalStorage.GetString("LastTappedAt", string.Empty);
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if(value != null)
                {
                    LocalStorage.SetString("LastTappedAt", value);
                }
                else
                {
                    LocalStorage.DeleteKey("LastTappedAt");
                }
            }
        }

        // ・アプリレビュー
        public static int? HasAppReviewed
        {
            // An int rather than a bool; null means the key is absent, while any stored number, 0
            // included, is returned as it is.
            get
            {
                if(LocalStorage.HasKey("HasAppReviewed"))
                {
                    return LocalStorage.GetInt("HasAppReviewed", 0);
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if(value != null)
                {
                    LocalStorage.SetInt("HasAppReviewed", (int) value);
                }
                else
                {
                    LocalStorage.DeleteKey("HasAppReviewed");
                }
            }
        }

        // ・ライブオプション(TapSeType)
        public static int? LiveSettingTapSeType
        {
            // Live option values are plain ints with no mapping to any enumeration in this class;
            // callers convert the number themselves.
            get
            {
                if(LocalStorage.HasKey("LiveSettingTapSeType"))
                {
                    return LocalStorage.GetInt("LiveSettingTapSeType", 0);
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if(value != null)
                {
                    LocalStorage.SetInt("LiveSettingTapSeType", (int) value);
                }
                else
                {
                    LocalStorage.DeleteKey("LiveSettingTapSeType");
                }
            }
        }

        // ・ライブオプション(ShowCutin)
        public static int? LiveSettingShowCutin
        {
            // Returns null when the option was never saved, so a fallback for the first play has
            // to come from the caller.
            get
            {
                if(LocalStorage.HasKey("LiveSettingShowCutin"))
                {
                    return LocalStorage.GetInt("LiveSettingShowCutin", 0);
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if(value != null)
                {
                    LocalStorage.SetInt("LiveSettingShowCutin", (int) value);
                }
                else
                {
                    LocalStorage.DeleteKey("LiveSettingShowCutin");
                }
            }
        }

        // ・ライブオプション(ShowEffect)
        public static int? LiveSettingShowEffect
        {
            // Independent of the cut-in option; each live option has its own key and its own null
            // state.
            get
            {
                if(LocalStorage.HasKey("LiveSettingShowEffect"))
                {
                    return LocalStorage.GetInt("LiveSettingShowEffect", 0);
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if(value != null)
                {
                    LocalStorage.SetInt("LiveSettingShowEffect", (int) value);
                }
                else
                {
                    LocalStorage.DeleteKey("LiveSettingShowEffect");
                }
            }
        }

        // ・ライブオプション(TapButton)
        public static int? LiveSettingTapButton
        {
            // Writes and deletes touch only LiveSettingTapButton; the other live options keep
            // their stored numbers.
            get
            {
                if(LocalStorage.HasKey("LiveSettingTapButton"))
                {
                    return LocalStorage.GetInt("LiveSettingTapButton", 0);
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if(value != null)
                {
                    LocalStorage.SetInt("LiveSettingTapButton", (int) value);
                }
                else
                {
                    LocalStorage.DeleteKey("LiveSettingTapButton");
                }
            }
        }

        // ・ライブオプション(NoteDesignType)
        public static int? LiveSettingNoteDesignType
        {
            // Any int is accepted and returned unchanged; which numbers name which note design is
            // decided outside this class.
            get
            {
                if(LocalStorage.HasKey("LiveSettingNoteDesignType"))
                {
                    return LocalStorage.GetInt("LiveSettingNoteDesignType", 0);
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if(value != null)
                {
                    LocalStorage.SetInt("LiveSettingNoteDesignType", (int) value);
                }
                else
                {
                    LocalStorage.DeleteKey("LiveSettingNoteDesignType");
                }
            }
        }

        // ・ライブオプション(NoteTiming)
        public static int? LiveSettingNoteTiming
        {
            // Negative numbers are stored like any other, since the setter only checks for null;
            // this matters if callers use the value as an offset.
            get
            {
                if(LocalStorage.HasKey("LiveSettingNoteTiming"))
                {
                    return LocalStorage.GetInt("LiveSettingNoteTiming", 0);
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if(value != null)
                {
                    LocalStorage.SetInt("LiveSettingNoteTiming", (int) value);
                }
                else
                {
                    LocalStorage.DeleteKey("LiveSettingNoteTiming");
                }
            }
        }

        // ・ライブオプション(NoteAcceleration)Easy
        public static int? LiveSettingEasyNoteAcceleration
        {
            // The acceleration setting is split into four keys, Easy, Normal, Hard and Pro, so
            // each level keeps its own number and changing one leaves the other three as they
            // were.
            get
            {
                if(LocalStorage.HasKey("LiveSettingEasyNoteAcceleration"))
                {
                    return LocalStorage.GetInt("LiveSettingEasyNoteAcceleration", 0);
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if(value != null)
                {
                    LocalStorage.SetInt("LiveSettingEasyNoteAcceleration", (int) value);
                }
                else
                {
                    LocalStorage.DeleteKey("LiveSettingEasyNoteAcceleration");
                }
            }
        }

        // ・ライブオプション(NoteAcceleration)Normal
        public static int? LiveSettingNormalNoteAcceleration
        {
            // Reads only the Normal key; a value saved for Easy is not used as a fallback when
            // this one is missing.
            get
            {
                if(LocalStorage.HasKey("LiveSettingNormalNoteAcceleration"))
                {
                    return LocalStorage.GetInt("LiveSettingNormalNoteAcceleration", 0);
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if(value != null)
                {
                    LocalStorage.SetInt("LiveSettingNormalNoteAcceleration", (int) value);
                }
                else
                {
                    LocalStorage.DeleteKey("LiveSettingNormalNoteAcceleration");
                }
            }
        }

        // ・ライブオプション(NoteAcceleration)Hard
        public static int? LiveSettingHardNoteAcceleration
        {
            // Null is returned when nothing is saved for Hard, independently of whether the other
            // levels have values.
            get
            {
                if(LocalStorage.HasKey("LiveSettingHardNoteAcceleration"))
                {
                    return LocalStorage.GetInt("LiveSettingHardNoteAcceleration", 0);
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if(value != null)
                {
                    LocalStorage.SetInt("LiveSettingHardNoteAcceleration", (int) value);
                }
                else
                {
                    LocalStorage.DeleteKey("LiveSettingHardNoteAcceleration");
                }
            }
        }

        // ・ライブオプション(NoteAcceleration)Pro
        public static int? LiveSettingProNoteAcceleration
        {
            // Last of the four acceleration keys; the same five-place key rule applies, Clear
            // included.
            get
            {
                if(LocalStorage.HasKey("LiveSettingProNoteAcceleration"))
                {
                    return LocalStorage.GetInt("LiveSettingProNoteAcceleration", 0);
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if(value != null)
                {
                    LocalStorage.SetInt("LiveSettingProNoteAcceleration", (int) value);
                }
                else
                {
                    LocalStorage.DeleteKey("LiveSettingProNoteAcceleration");
                }
            }
        }

        // ・ライブ中のデッキモード
        public static int? LiveDeckMode
        {
            // Stored as an int; null tells callers that no deck mode has been saved yet.
            get
            {
                if(LocalStorage.HasKey("LiveDeckMode"))
                {
                    return LocalStorage.GetInt("LiveDeckMode", 0);
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if(value != null)
                {
                    LocalStorage.SetInt("LiveDeckMode", (int) value);
                }
                else
                {
                    LocalStorage.DeleteKey("LiveDeckMode");
                }
            }
        }

        // ・ストーリーシーン自動再生
        public static int? GameSettingEnableStoryAutoPlay
        {
            // An int used as a switch; the getter does not interpret it, so which numbers mean
            // enabled is up to the callers.
            get
            {
                if(LocalStorage.HasKey("GameSettingEnableStoryAutoPlay"))
                {
                    return LocalStorage.GetInt("GameSettingEnableStoryAutoPlay", 0);
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if(value != null)
                {
                    LocalStorage.SetInt("GameSettingEnableStoryAutoPlay", (int) value);
                }
                else
                {
                    LocalStorage.DeleteKey("GameSettingEnableStoryAutoPlay");
                }
            }
        }

        // ・本編のダウンロード
        public static int? GameSettingIsFullDownloadMode
        {
            // Like the other game settings, null here means the key is absent rather than a saved
            // off state.
            get
            {
                if(LocalStorage.HasKey("GameSettingIsFullDownloadMode"))
                {
                    return LocalStorage.GetInt("GameSettingIsFullDownloadMode", 0);
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if(value != null)
                {
                    LocalStorage.SetInt("GameSettingIsFullDownloadMode", (int) value);
                }
                else
                {
                    LocalStorage.DeleteKey("GameSettingIsFullDownloadMode");
                }
            }
        }

        // ユーザーステータスの保存
        // ・クライアント側で管理してる最後にアクセスした部(PlayerPrefsに保存したものは名称が競合するため)
        public static int? LastSetSelectedMainStoryPartIndex
        {
            // Returned as a nullable index; null comes back when the key is absent, so code using
            // it to index a collection must handle null first.
            get
            {
                if(LocalStorage.HasKey("LastSetSelectedMainStoryPartIndex"))
                {
                    return LocalStorage.GetInt("LastSetSelectedMainStoryPartIndex", 0);
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if(value != null)
                {
                    LocalStorage.SetInt("LastSetSelectedMainStoryPartIndex", (int) value);
                }
                else
                {
                    LocalStorage.DeleteKey("LastSetSelectedMainStoryPartIndex");
                }
            }
        }

        // ・解放した最後のストーリーメインチャプター
        public static int? LastUnlockStoryMainChapter
        {
            // Stores the chapter number as given; nothing here compares it with a previous value
            // or stops it from going down.
            get
            {
                if(LocalStorage.HasKey("LastUnlockStoryMainChapter"))
                {
                    return LocalStorage.GetInt("LastUnlockStoryMainChapter", 0);
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if(value != null)
                {
                    LocalStorage.SetInt("LastUnlockStoryMainChapter", (int) value);
                }
                else
                {
                    LocalStorage.DeleteKey("LastUnlockStoryMainChapter");
                }
            }
        }

        // ・別ユーザーで課金したか
        //課金処理時に立てるフラグ
        public static int? IsBillingPurchaseUserDifferentKey
        {
            // The getter returns the stored int or null; the flag is cleared by assigning null,
            // which deletes the key.
            get
            {
                if(LocalStorage.HasKey("IsBillingPurchaseUserDifferentKey"))
                {
                    return LocalStorage.GetInt("IsBillingPurchaseUserDifferentKey", 0);
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if(value != null)
                {
                    LocalStorage.SetInt("IsBillingPurchaseUserDifferentKey", (int) value);
                }
                else
                {
                    LocalStorage.DeleteKey("IsBillingPurchaseUserDifferentKey");
                }
            }
        }

        //プッシュ通知をタップ出来たか
        //カムバックキャンペーンのプッシュ通知
        public static int? IsReceivedComebackPushKey
        {
            // Returns the int stored under this key, or null when absent; the Key suffix is part
            // of both the property name and the storage key string.
            get
            {
                if(LocalStorage.HasKey("IsReceivedComebackPushKey"))
                {
                    return LocalStorage.GetInt("IsReceivedComebackPushKey", 0);
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if(value != null)
                {
                    LocalStorage.SetInt("IsReceivedComebackPushKey", (int) value);
                }
                else
                {
                    LocalStorage.DeleteKey("IsReceivedComebackPushKey");
                }
            }
        }

        //プレイメモリアルのプッシュ通知
        public static int? IsReceivedPlayMemorialPushKey
        {
            // Each push flag has its own key, so marking this one leaves the comeback, anniversary
            // and event flags unchanged.
            get
            {
                if(LocalStorage.HasKey("IsReceivedPlayMemorialPushKey"))
                {
                    return LocalStorage.GetInt("IsReceivedPlayMemorialPushKey", 0);
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if(value != null)
                {
                    LocalStorage.SetInt("IsReceivedPlayMemorialPushKey", (int) value);
                }
                else
                {
                    LocalStorage.DeleteKey("IsReceivedPlayMemorialPushKey");
                }
            }
        }

        //記念日ガチャ開催至近のプッシュ通知
        public static int? IsReceivedAnniversaryPushKey
        {
            // Null means the key is absent; a saved 0 is returned as 0 through GetInt.
            get
            {
                if(LocalStorage.HasKey("IsReceivedAnniversaryPushKey"))
                {
                    return LocalStorage.GetInt("IsReceivedAnniversaryPushKey", 0);
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if(value != null)
                {
                    LocalStorage.SetInt("IsReceivedAnniversaryPushKey", (int) value);
                }
                else
                {
                    LocalStorage.DeleteKey("IsReceivedAnniversaryPushKey");
                }
            }
        }

        //イベント開催のプッシュ通知
        public static int? IsReceivedEvnetPushKey
        {
            // The key text matches the property name exactly, as for every property here; editing
            // the literal in one place alone would make saved values unreachable, and the line in
            // Clear must change with it.
            get
            {
                if(LocalStorage.HasKey("IsReceivedEvnetPushKey"))
                {
                    return LocalStorage.GetInt("IsReceivedEvnetPushKey", 0);
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if(value != null)
                {
                    LocalStorage.SetInt("IsReceivedEvnetPushKey", (int) value);
                }
                else
                {
                    LocalStorage.DeleteKey("IsReceivedEvnetPushKey");
                }
            }
        }

        //プッシュ通知の送信日時
        public static string PushNotificationAtKey
        {
            // A send time is held as text; no parsing into a date happens in this class.
            get
            {
                if(LocalStorage.HasKey("PushNotificationAtKey"))
                {
                    return LocalStorage.GetString("PushNotificationAtKey", string.Empty);
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if(value != null)
                {
                    LocalStorage.SetString("PushNotificationAtKey", value);
                }
                else
                {
                    LocalStorage.DeleteKey("PushNotificationAtKey");
                }
            }
        }

        //Live2DOnceDay
        public static string Live2DOnceDay
        {
            // Stored as a string, so whatever day text the caller writes is what later reads
            // return.
            get
            {
                if(LocalStorage.HasKey("Live2DOnceDay"))
                {
                    return LocalStorage.GetString("Live2DOnceDay", string.Empty);
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if(value != null)
                {
                    LocalStorage.SetString("Live2DOnceDay", value);
                }
                else
                {
                    LocalStorage.DeleteKey("Live2DOnceDay");
                }
            }
        }

        // ・ライバーホームの誕生日ボイスを読んだか
        public static int? IsReadUserBirthdayVoiceMotion
        {
            // An int flag; assigning null removes it so the getter reports null again.
            get
            {
                if(LocalStorage.HasKey("IsReadUserBirthdayVoiceMotion"))
                {
                    return LocalStorage.GetInt("IsReadUserBirthdayVoiceMotion", 0);
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if(value != null)
                {
                    LocalStorage.SetInt("IsReadUserBirthdayVoiceMotion", (int) value);
                }
                else
                {
                    LocalStorage.DeleteKey("IsReadUserBirthdayVoiceMotion");
                }
            }
        }

        // ・最後にアイドルの誕生日ボイスを更新した日
        public static string LastDateIdolBirthdayVoiceMotion
        {
            // The date is kept as text, so comparing it with today is done by callers after
            // reading it.
            get
            {
                if(LocalStorage.HasKey("LastDateIdolBirthdayVoiceMotion"))
                {
                    return LocalStorage.GetString("LastDateIdolBirthdayVoiceMotion", string.Empty);
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if(value != null)
                {
                    LocalStorage.SetString("LastDateIdolBirthdayVoiceMotion", value);
                }
                else
                {
                    LocalStorage.DeleteKey("LastDateIdolBirthdayVoiceMotion");
                }
            }
        }

        // 本日時点でデータ引き継ぎ処理のアラート表示に使用。引き継ぎ処理が完了すればクリアされる
        public static int? HomeDataLinkPopup
        {
            // Assigning null is the way to remove this value; the setter turns it into DeleteKey,
            // which leaves the getter returning null.
            get
            {
                if(LocalStorage.HasKey("HomeDataLinkPopup"))
                {
                    return LocalStorage.GetInt("HomeDataLinkPopup", 0);
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if(value != null)
                {
                    LocalStorage.SetInt("HomeDataLinkPopup", (int) value);
                }
                else
                {
                    LocalStorage.DeleteKey("HomeDataLinkPopup");
                }
            }
        }

        //申告広告(違反申告機能)
        public static string NoticeDisabledAppealNotice
        {
            // Stored as a string under its own key; an empty string counts as a saved value, not
            // as absence.
            get
            {
                if(LocalStorage.HasKey("NoticeDisabledAppealNotice"))
                {
                    return LocalStorage.GetString("NoticeDisabledAppealNotice", string.Empty);
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if(value != null)
                {
                    LocalStorage.SetString("NoticeDisabledAppealNotice", value);
                }
                else
                {
                    LocalStorage.DeleteKey("NoticeDisabledAppealNotice");
                }
            }
        }

        // Push通知用端末ID
        public static string DeviceToken
        {
            // Stored as given and returned unchanged; assigning null removes it, after which the
            // getter returns null.
            get
            {
                if(LocalStorage.HasKey("DeviceToken"))
                {
                    return LocalStorage.GetString("DeviceToken", string.Empty);
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if(value != null)
                {
                    LocalStorage.SetString("DeviceToken", value);
                }
                else
                {
                    LocalStorage.DeleteKey("DeviceToken");
                }
            }
        }

        //トリガーライブパーマネントアンロック対象読み込みフラグ
        public static string InfoTriggerLivePermanentUnlock
        {
            // Held as a string, so the caller decides what text marks the trigger as read.
            get
            {
                if(LocalStorage.HasKey("InfoTriggerLivePermanentUnlock"))
                {
                    return LocalStorage.GetString("InfoTriggerLivePermanentUnlock", string.Empty);
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if(value != null)
                {
                    LocalStorage.SetString("InfoTriggerLivePermanentUnlock", value);
                }
                else
                {
                    LocalStorage.DeleteKey("InfoTriggerLivePermanentUnlock");
                }
            }
        }

        //トリガーストーリーメインチャプターアンロック対象読み込みフラグ
        public static string InfoTriggerStoryMainChapterUnlock
        {
            // Separate from the live trigger above; each trigger string is stored and cleared
            // independently.
            get
            {
                if(LocalStorage.HasKey("InfoTriggerStoryMainChapterUnlock"))
                {
                    return LocalStorage.GetString("InfoTriggerStoryMainChapterUnlock", string.Empty);
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if(value != null)
                {
                    LocalStorage.SetString("InfoTriggerStoryMainChapterUnlock", value);
                }
                else
                {
                    LocalStorage.DeleteKey("InfoTriggerStoryMainChapterUnlock");
                }
            }
        }

        //トリガークリスタル等報酬獲得対象読み込みフラグ
        public static string InfoTriggerMissionReward
        {
            // Returns null until a value has been saved, which callers can use to tell a first
            // read from a later one.
            get
            {
                if(LocalStorage.HasKey("InfoTriggerMissionReward"))
                {
                    return LocalStorage.GetString("InfoTriggerMissionReward", string.Empty);
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if(value != null)
                {
                    LocalStorage.SetString("InfoTriggerMissionReward", value);
                }
                else
                {
                    LocalStorage.DeleteKey("InfoTriggerMissionReward");
                }
            }
        }

        //タイトル再生中BGM
        // 再生中BGM保持用PlayerPrefsKey
        public static string TitleBgmCue
        {
            // The cue is stored as a string and returned as written; nothing here checks it
            // against any list of cues.
            get
            {
                if(LocalStorage.HasKey("TitleBgmCue"))
                {
                    return LocalStorage.GetString("TitleBgmCue", string.Empty);
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if(value != null)
                {
                    LocalStorage.SetString("TitleBgmCue", value);
                }
                else
                {
                    LocalStorage.DeleteKey("TitleBgmCue");
                }
            }
        }

        // 指定されたキーを一括で削除
        public static void Clear()
        {
            // Runs the same DeleteKey the setters use for null on each of the 58 keys, in the
            // order the properties are declared, so afterwards every property is in the state it
            // would have after being assigned null. Keys not in this list are left untouched, so a
            // new property also needs a line here to be cleared.
            LocalStorage.DeleteKey("FirstHomeViewed");
            LocalStorage.DeleteKey("ContentBoardFilterSorter");
            LocalStorage.DeleteKey("CardListFilterSorter");
            LocalStorage.DeleteKey("DeckCardSelectFilterSorter");
            LocalStorage.DeleteKey("BaseCardGradeUpFilterSorter");
            LocalStorage.DeleteKey("BaseCardPowerUpFilterSorter");
            LocalStorage.DeleteKey("CardPowerUpFilterSorter");
            LocalStorage.DeleteKey("MedalExchangeFilterSorter");
            LocalStorage.DeleteKey("AlbumFilterSorter");
            LocalStorage.DeleteKey("BackgroundFilterSorter");
            LocalStorage.DeleteKey("SuitFilterSorter");
            LocalStorage.DeleteKey("StillFilterSorter");
            LocalStorage.DeleteKey("GuideSceneReadStatus");
            LocalStorage.DeleteKey("TutorialFlag");
            LocalStorage.DeleteKey("ReadMissionIds");
            LocalStorage.DeleteKey("SoundVolumeMusic");
            LocalStorage.DeleteKey("SoundVolumeSe");
            LocalStorage.DeleteKey("SoundVolumeVox");
            LocalStorage.DeleteKey("SoundVolumeLiveMusic");
            LocalStorage.DeleteKey("SoundVolumeLiveSe");
            LocalStorage.DeleteKey("SoundVolumeLiveTapSe");
            // The four live volume keys and the three general ones are all removed, so each volume
            // getter afterwards takes its null branch.
            LocalStorage.DeleteKey("SoundVolumeLiveVox");
            LocalStorage.DeleteKey("TapLoveHorizontalCount");
            LocalStorage.DeleteKey("TapLoveVerticalCount");
            LocalStorage.DeleteKey("LimitTapCount");
            LocalStorage.DeleteKey("LastTappedAt");
            LocalStorage.DeleteKey("HasAppReviewed");
            LocalStorage.DeleteKey("LiveSettingTapSeType");
            LocalStorage.DeleteKey("LiveSettingShowCutin");
            LocalStorage.DeleteKey("LiveSettingShowEffect");
            LocalStorage.DeleteKey("LiveSettingTapButton");
            LocalStorage.DeleteKey("LiveSettingNoteDesignType");
            LocalStorage.DeleteKey("LiveSettingNoteTiming");
            LocalStorage.DeleteKey("LiveSettingEasyNoteAcceleration");
            LocalStorage.DeleteKey("LiveSettingNormalNoteAcceleration");
            LocalStorage.DeleteKey("LiveSettingHardNoteAcceleration");
            LocalStorage.DeleteKey("LiveSettingProNoteAcceleration");
            LocalStorage.DeleteKey("LiveDeckMode");
            LocalStorage.DeleteKey("GameSettingEnableStoryAutoPlay");
            LocalStorage.DeleteKey("GameSettingIsFullDownloadMode");
            LocalStorage.DeleteKey("LastSetSelectedMainStoryPartIndex");
            LocalStorage.DeleteKey("LastUnlockStoryMainChapter");
            // The billing and push flags are cleared with everything else; nothing in Clear keeps
            // any key back.
            LocalStorage.DeleteKey("IsBillingPurchaseUserDifferentKey");
            LocalStorage.DeleteKey("IsReceivedComebackPushKey");
            LocalStorage.DeleteKey("IsReceivedPlayMemorialPushKey");
            LocalStorage.DeleteKey("IsReceivedAnniversaryPushKey");
            LocalStorage.DeleteKey("IsReceivedEvnetPushKey");
            LocalStorage.DeleteKey("PushNotificationAtKey");
            LocalStorage.DeleteKey("Live2DOnceDay");
            LocalStorage.DeleteKey("IsReadUserBirthdayVoiceMotion");
            LocalStorage.DeleteKey("LastDateIdolBirthdayVoiceMotion");
            LocalStorage.DeleteKey("HomeDataLinkPopup");
            LocalStorage.DeleteKey("NoticeDisabledAppealNotice");
            // The device token is removed along with the settings, so code needing it after Clear
            // must store it again.
            LocalStorage.DeleteKey("DeviceToken");
            LocalStorage.DeleteKey("InfoTriggerLivePermanentUnlock");
            LocalStorage.DeleteKey("InfoTriggerStoryMainChapterUnlock");
            LocalStorage.DeleteKey("InfoTriggerMissionReward");
            // Last key, matching the last property declared above; keeping the two lists in the
            // same order makes a missing entry easy to spot.
            LocalStorage.DeleteKey("TitleBgmCue");
        }
    }
}
