/*
 * Builds, stores and restores the filter and sort settings of each list screen.
 * GetFilterSorterQuery reads a per-scene string from PeLocalStorage and splits it into key/value
 * pairs. Any setting missing from that string is filled from master-table defaults.
 * SaveFilterSorterQuery writes "key=value" pairs joined by ';' back to the same storage slot.
 * GetFilterSorter turns a query into the option groups shown on screen and marks each option
 * selected when it matches the query. The FilterMaster and SorterMaster rows for the scene, in
 * display_priority order, decide which groups exist.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Jackpot;
using SelmeVel;
using Penguin.DM.Dbapi;

namespace Penguin.DM {
/// <summary>
/// Stateless helper; every call re-reads the master tables and local storage, so there is no cached
/// state to keep in step.
/// </summary>
public static class FilterSorterDM {
	/// <summary>
	/// Keys inside the stored string. The card key holds a CardFilterCond name, the idol key holds
	/// comma-separated idol ids, and the sorter and order keys hold SortCond and SortOrder names.
	/// </summary>
	private static readonly string CardKey = "filter_card";
	private static readonly string IdolKey = "filter_idol";
	private static readonly string SorterKey = "sorter";
	private static readonly string OrderKey = "order";

	/// ユーザデータからフィルタ・ソーター情報をロードし、FilterSorterQueryを作成する
	/// カード一覧を除き、まだ保存データのソーター情報を使って画面表示することはないのに、View構築コードと同じ場所にあるのは僅かに違和感がある。
	/// でも、画面表示における保存場所も、処理の時系列も一致させた方が良いかなと、一旦現場に任せることに。
	public static FilterSorterQuery GetFilterSorterQuery(FilterSorterScene scene) {

		// Keyed by filter type. Dictionary.Add throws if FilterMaster returns two rows of the same
		// type for one scene.
		Dictionary<FilterCondType, IList<IFilterSorterCondition>> filters = new Dictionary<FilterCondType, IList<IFilterSorterCondition>>();

		// ソーター情報
		Dictionary<string, string> filterSorterDict = GetFilterSorterDict(scene);
		// Only Card, Idol and PresentBox rows add an entry here. Other types, such as
		// StoryEventTime, leave no key in the query, and GetFilterSorter handles that absence
		// itself.
		foreach (FilterMaster.Row filterRow in FilterMaster.Select("WHERE filter_sorter_scene = ? order by display_priority", scene)) {
			if (filterRow.FilterCondType == FilterCondType.Card) {
				CardFilterCond cardCond;
				if (filterSorterDict != null && filterSorterDict.ContainsKey(CardKey)) {
					// Enum.Parse throws ArgumentException if the stored text is not a
					// CardFilterCond member name.
					cardCond = (CardFilterCond)Enum.Parse(typeof(CardFilterCond), filterSorterDict[CardKey]);
				}
				else {
					// Falls back to the scene's default card row. First throws if no row has
					// is_default set.
					cardCond = FilterCardMaster.Select("WHERE filter_sorter_scene = ? and is_default != 0", scene).First().FilterCond;
				}
				filters.Add (FilterCondType.Card, new List<IFilterSorterCondition>() { new CardFilterCondition (cardCond) });
			}
			else if (filterRow.FilterCondType == FilterCondType.Idol) {
				// The list starts empty on purpose. A saved idol key with an empty value means
				// nothing is selected, which differs from a missing key.
				List<IFilterSorterCondition> condition = new List<IFilterSorterCondition>();
				if (filterSorterDict != null && filterSorterDict.ContainsKey(IdolKey)) {
					if (!string.IsNullOrEmpty(filterSorterDict[IdolKey])) {
						// For example, a stored value of "3,7" yields two conditions, with ids 3
						// and 7. int.Parse throws on a non-numeric part.
						condition = filterSorterDict[IdolKey].Split(',').ToArray().Select(i => new IdolFilterCondition(int.Parse(i))).Cast<IFilterSorterCondition>().ToList();
					}
				}
				else {
					// With no saved idol key, every idol in IdolMaster starts selected.
					condition = IdolMaster.Select(string.Empty).Select((idol) => {
						return new IdolFilterCondition(idol.Id);
					}).Cast<IFilterSorterCondition>().ToList();
				}
				filters.Add (FilterCondType.Idol, condition);
			}
			else if (filterRow.FilterCondType == FilterCondType.PresentBox) {
                // The present box filter always starts at All. Nothing is read from storage for
                // it, because GetFilterSorterDict returns null for that scene.
                PresentBoxFilterCond presentBoxCond = PresentBoxFilterCond.All;
				filters.Add(FilterCondType.PresentBox, new List<IFilterSorterCondition>() { new PresentBoxFilter(GetPresentBoxFilterCondName(presentBoxCond), presentBoxCond, true) });
			}
		}

		// ソート条件
		Jackpot.Tuple<SorterInfo, SortOrder> sorterQuery = GetSorterQuery (scene, filterSorterDict);

		// Item1 is null when the scene has no sorter rows; see GetSorterQuery.
		return new FilterSorterQuery (filters, sorterQuery.Item1, sorterQuery.Item2);
	}
	/// FilterSorterQueryをユーザデータに保存する
	public static void SaveFilterSorterQuery(FilterSorterScene scene, FilterSorterQuery query) {
		// Built from scratch, so stored keys for filter types the scene no longer has are dropped
		// on save.
		Dictionary<string, string> filterSorterDict = new Dictionary<string, string>();
		foreach (FilterMaster.Row filterRow in FilterMaster.Select("WHERE filter_sorter_scene = ? order by display_priority", scene)) {
			if (filterRow.FilterCondType == FilterCondType.Card) {
				// The query must hold a Card entry when the scene has a Card row, or the indexer
				// throws KeyNotFoundException. Cast throws if an entry is not a
				// CardFilterCondition.
				IEnumerable<CardFilterCondition> cardQuery = query.Filters[FilterCondType.Card].Cast<CardFilterCondition>();
				filterSorterDict[CardKey] = cardQuery.First().Condition.ToString();
			}
			else if (filterRow.FilterCondType == FilterCondType.Idol) {
				IEnumerable<IdolFilterCondition> idolQuery = query.Filters[FilterCondType.Idol].Cast<IdolFilterCondition>();
				List<string> idolIdList = new List<string>();
				foreach(IdolFilterCondition idol in idolQuery) {
					idolIdList.Add (idol.IdolId.ToString ());
				}
				// With no idols selected this stores an empty string, which GetFilterSorterQuery
				// reads back as an empty selection rather than all idols.
				filterSorterDict[IdolKey] = string.Join(",", idolIdList.ToArray());
			}
		}

		// The explicit cast throws InvalidCastException if Sorter is a non-null object of another
		// type.
		SorterInfoCondition sorter = (SorterInfoCondition)query.Sorter;
		// With no sorter, both sort keys are left out, so the next load falls back to master
		// defaults.
		if (sorter != null) {
			// Enum names are stored so that Enum.Parse in GetSorterQuery can read them back.
			filterSorterDict[OrderKey] = query.Order.ToString ();
			filterSorterDict[SorterKey] = sorter.Condition.ToString ();
		}
		// SaveFilterSorter writes nothing for SupporterSelect or PresentBox.
		SaveFilterSorter(scene, filterSorterDict);
	}

	/// シーンに合わせたソーター・フィルターのグループ一覧を作成する
	public static FilterSorter GetFilterSorter(FilterSorterScene scene, FilterSorterQuery query = null) {
		// クエリを与えられなかったらここで作る
		if (query == null) {
			// Without a query this also loads the saved settings, so the screen opens in its
			// stored state.
			query = GetFilterSorterQuery(scene);
		}

		List<FilterGroup> filterGroups = new List<FilterGroup>();
		foreach (FilterMaster.Row filterRow in FilterMaster.Select("WHERE filter_sorter_scene = ? order by display_priority", scene)) {
			if (filterRow.FilterCondType == FilterCondType.Card) {
				List<FilterCardMaster.Row> cardSorterRows = FilterCardMaster.Select("WHERE filter_sorter_scene = ? order by display_priority", scene).ToList();

				// Starts from the master default row. First throws if no card row for the scene is
				// marked default.
				CardFilterCond defaultCond = cardSorterRows.Where(c => c.IsDefault).First ().FilterCond;
				if (query.Filters != null && query.Filters.ContainsKey(FilterCondType.Card)) {
					IEnumerable<CardFilterCondition> cardQuery = query.Filters[FilterCondType.Card].Cast<CardFilterCondition>();
					defaultCond = cardQuery.First().Condition;
				}

				List<IFilterSorter> filterSorters = new List<IFilterSorter>();	
				foreach (FilterCardMaster.Row c in cardSorterRows) {
					// An option is selected when its condition equals defaultCond. If the query's
					// condition is not among the scene's rows, no option is selected.
					filterSorters.Add(new CardFilter(GetCardFilterCondName(c.FilterCond), c.FilterCond, defaultCond == c.FilterCond));
				}
				// Unique lets only one option in the group be chosen; the idol group below uses
				// Multiple.
				filterGroups.Add (new FilterGroup(FilterCondType.Card, filterSorters, FilterSorterSelectType.Unique));
			}
			else if (filterRow.FilterCondType == FilterCondType.Idol) {
				List<int> selectedIdolIds = new List<int>();
				if (query.Filters != null && query.Filters.ContainsKey(FilterCondType.Idol)) {
					IEnumerable<IdolFilterCondition> idolQuery = query.Filters[FilterCondType.Idol].Cast<IdolFilterCondition>();
					foreach(IdolFilterCondition idol in idolQuery) {
						selectedIdolIds.Add (idol.IdolId);
					}
				}

				List<IFilterSorter> idolFilters = new List<IFilterSorter>();
				// Every idol is listed in DisplayPriority order whatever the query holds. Query
				// ids with no matching IdolMaster row are simply never shown.
				foreach(IdolMaster.Row idol in IdolMaster.Select(string.Empty).OrderBy(s => s.DisplayPriority)) {
					idolFilters.Add(new IdolFilter(idol.Name, idol.Id, selectedIdolIds.Contains (idol.Id)));
				}
				filterGroups.Add (new FilterGroup(FilterCondType.Idol, idolFilters, FilterSorterSelectType.Multiple));
			}
			else if (filterRow.FilterCondType == FilterCondType.StoryEventTime) {
				// Only the first condition in the query's StoryEventTime list is taken into
				// account.
				StoryEventTimeFilter storyEventTimeQuery = null;
				if (query.Filters != null && query.Filters.ContainsKey(FilterCondType.StoryEventTime)) {
					storyEventTimeQuery = (StoryEventTimeFilter) query.Filters [FilterCondType.StoryEventTime] [0];
				}

				List<IFilterSorter> storyEventTimeFilters = new List<IFilterSorter>();
				// The All option has year 0. It is selected when the query has no StoryEventTime
				// entry or that entry's condition is All.
				storyEventTimeFilters.Add(new StoryEventTimeFilter(GetStoryEventTimeFilterCondName(StoryEventTimeFilterCond.All), 0, StoryEventTimeFilterCond.All,  storyEventTimeQuery == null ||  storyEventTimeQuery.Condition == StoryEventTimeFilterCond.All));
				// With no live events only the All option is offered.
				if (State.Inst.LiveEventList.Count > 0) {
					var orderedEvent = State.Inst.LiveEventList.OrderBy(e => e.StartAt);
					var fromDate = SelmeVelDM.TimeDM.ToLocalTime(orderedEvent.First().StartAt);
					var toDate = SelmeVelDM.TimeDM.ToLocalTime(orderedEvent.Last().StartAt);

					// Snaps each end to the first month of its half-year: month 8 gives (7/6)*6+1
					// = 7, and month 6 gives (5/6)*6+1 = 1. The local clock time is kept and the
					// offset set to zero.
					fromDate = new DateTimeOffset(fromDate.Year, (fromDate.Month-1) / 6 * 6 + 1, 1, 0, 0, 0, TimeSpan.Zero);
					toDate = new DateTimeOffset(toDate.Year, (toDate.Month-1) / 6 * 6 + 1, 1, 0, 0, 0, TimeSpan.Zero);

					// Steps six months at a time and compares year*100+month, both ends inclusive.
					// From the first half of one year to the second half of the next, it yields
					// four options.
					for (var fd = fromDate; fd.Year * 100 + fd.Month <= toDate.Year * 100 + toDate.Month; fd = fd.AddMonths(6)) {
						// (Month-1)/6 is 0 for January to June and 1 for July to December. Adding
						// one gives the condition with integer value 1 or 2, named H1 and H2 in
						// the label table.
						var cond = (StoryEventTimeFilterCond)(((int)(StoryEventTimeFilterCond) System.Enum.ToObject(typeof(StoryEventTimeFilterCond), (fd.Month-1)/6))+1);
						var year = fd.Year;
						// Selected only when both the year and the half match the query's entry.
						storyEventTimeFilters.Add(new StoryEventTimeFilter(LocaleDM.GetText("story", "ui_View_StorySelect_EventStory_TimeFilter", year, GetStoryEventTimeFilterCondName(cond)), year, cond, storyEventTimeQuery != null && storyEventTimeQuery.Year == year && storyEventTimeQuery.Condition == cond));
					}
				}
				filterGroups.Add (new FilterGroup(FilterCondType.StoryEventTime, storyEventTimeFilters, FilterSorterSelectType.Unique));
			}
            else if (filterRow.FilterCondType == FilterCondType.PresentBox) {
                // Present box options follow the enum rather than a master table; All is used when
                // the query has no PresentBox entry.
                PresentBoxFilterCond defaultCond = PresentBoxFilterCond.All;
                if (query.Filters != null && query.Filters.ContainsKey(FilterCondType.PresentBox)) {
                    IEnumerable<PresentBoxFilterCondition> displayQuery = query.Filters[FilterCondType.PresentBox].Cast<PresentBoxFilterCondition>();
                    defaultCond = displayQuery.First().Condition;
                }

                List<IFilterSorter> filterSorters = new List<IFilterSorter>();
                // Enum.GetValues returns the members in ascending order of their underlying
                // values. A member missing from the label table makes GetPresentBoxFilterCondName
                // throw KeyNotFoundException.
                foreach (PresentBoxFilterCond val in System.Enum.GetValues(typeof(PresentBoxFilterCond))) {
                    filterSorters.Add(new PresentBoxFilter(GetPresentBoxFilterCondName(val), val, defaultCond == val));
                }
                filterGroups.Add(new FilterGroup(FilterCondType.PresentBox, filterSorters, FilterSorterSelectType.Unique));
            }
        }
		// Null when the scene has no sorter rows.
		SorterGroup sorterGroup = GetSorterGroup(scene, query);
		return new FilterSorter (filterGroups, sorterGroup);
	}

	public static string GetFrameTitle(FilterCondType condType) {
		var filterCondDict = new Dictionary<FilterCondType, string> {
			{ FilterCondType.Card, "ui_filter_cond_type_card" }, { FilterCondType.Idol, "ui_filter_cond_type_idol" }, { FilterCondType.PresentBox, "ui_filter_cond_type_present_box" }, { FilterCondType.StoryEventTime, "ui_filter_cond_type_story_event_time" }
		};
		
		// The indexer throws KeyNotFoundException for a filter type not listed in the table.
		return LocaleDM.GetText ("filter_sorter_cond", filterCondDict [condType]);	
	}

	// 保存したソーター情報を読み取る。
	// 無ければデフォルト設定を読み込む
	private static Jackpot.Tuple<SorterInfo, SortOrder> GetSorterQuery(FilterSorterScene filterSorterScene, Dictionary<string, string> filterSorterDict) {
		// Count() runs the query once more before the rows are used again below.
		IEnumerable<SorterMaster.Row> sorterRows = SorterMaster.Select("WHERE filter_sorter_scene = ? order by display_priority", filterSorterScene);
		if (sorterRows.Count () == 0) {
			// Scenes without sorters get a null sorter and Desc order.
			return new Jackpot.Tuple<SorterInfo, SortOrder>(null, SortOrder.Desc);
		}

		SortCond sortCond;
		if (filterSorterDict != null && filterSorterDict.ContainsKey(SorterKey)) {
			// Throws ArgumentException if the stored text is not a SortCond member name.
			sortCond = (SortCond)Enum.Parse(typeof(SortCond), filterSorterDict[SorterKey]);
		}
		else {
			// First throws if the scene has sorter rows but none is marked default.
			sortCond = sorterRows.Where(s => s.IsDefault == true).First().SortCond;
		}

		SortOrder sortOrder;
		if (filterSorterDict != null && filterSorterDict.ContainsKey(OrderKey)) {
			sortOrder = (SortOrder)Enum.Parse(typeof(SortOrder), filterSorterDict[OrderKey]);
		}
		else {
			// When no order is saved, these four scenes default to ascending and all other scenes
			// to descending.
			if (filterSorterScene == FilterSorterScene.CardPowerUp || filterSorterScene == FilterSorterScene.MedalExchange || filterSorterScene == FilterSorterScene.StillList || filterSorterScene == FilterSorterScene.Album) {
				sortOrder = SortOrder.Asc;
			}
			else {
				sortOrder = SortOrder.Desc;
			}
		}

		// Only the chosen sorter is returned, with its selected flag set to true.
		return new Jackpot.Tuple<SorterInfo, SortOrder>(new SorterInfo(GetSortCondName(sortCond), sortCond, true), sortOrder); 
	}

	// 現在の状態のフィルタ設定情報を返す
	private static SorterGroup GetSorterGroup(FilterSorterScene scene, FilterSorterQuery query) {
		List<SorterMaster.Row> sorterRows = SorterMaster.Select("WHERE filter_sorter_scene = ? order by display_priority", scene).ToList();
		// A null group means the screen offers no sorting.
		if (sorterRows.Count == 0) {
			return null;
		}

		// The default is looked up even when the query overrides it. A scene whose sorter rows
		// have no default therefore throws here even when a sorter is given.
		SortCond sortCond = sorterRows.Where(s => s.IsDefault == true).First().SortCond;
		if (query.Sorter != null) {
			SorterInfoCondition sorterCond = (SorterInfoCondition)query.Sorter;
			sortCond = sorterCond.Condition;
		}

		List<IFilterSorter> sorters = new List<IFilterSorter>();
		foreach (SorterMaster.Row s in sorterRows) {
			// One option per master row, selected when its condition equals sortCond.
			sorters.Add (new SorterInfo(GetSortCondName(s.SortCond), s.SortCond, s.SortCond == sortCond));
		}

		// The order is passed through from the query unchanged.
		return new SorterGroup (sorters, query.Order);
	}

	// ローカルストレージに保存された、シーンに合わせたソーター・フィルターの設定を返す。無い場合はnull
	private static Dictionary<string, string> GetFilterSorterDict(FilterSorterScene scene) {
		// Each scene maps to its own storage property. SupporterSelect, PresentBox and any
		// unlisted scene return null, which callers check before reading keys.
		switch (scene) {
			case FilterSorterScene.CardList: {
				return GetFilterSorterLocalStorage(PeLocalStorage.CardListFilterSorter);
			}
			case FilterSorterScene.DeckCardSelect: {
				return GetFilterSorterLocalStorage(PeLocalStorage.DeckCardSelectFilterSorter);
			}
			case FilterSorterScene.BaseCardGradeUp: {
				return GetFilterSorterLocalStorage(PeLocalStorage.BaseCardGradeUpFilterSorter);
			}
			case FilterSorterScene.BaseCardPowerUp: {
				return GetFilterSorterLocalStorage(PeLocalStorage.BaseCardPowerUpFilterSorter);
			}
			case FilterSorterScene.CardPowerUp: {
				return GetFilterSorterLocalStorage(PeLocalStorage.CardPowerUpFilterSorter);
			}
			case FilterSorterScene.MedalExchange: {
				return GetFilterSorterLocalStorage(PeLocalStorage.MedalExchangeFilterSorter);
			}
			case FilterSorterScene.SupporterSelect: {
				return null;
			}
			case FilterSorterScene.SuitList: {
				return GetFilterSorterLocalStorage(PeLocalStorage.SuitFilterSorter);
			}
			case FilterSorterScene.ContentBoardList: {
				return GetFilterSorterLocalStorage(PeLocalStorage.ContentBoardFilterSorter);
			}
			case FilterSorterScene.StillList: {
				return GetFilterSorterLocalStorage(PeLocalStorage.StillFilterSorter);
			}
			case FilterSorterScene.Album: {
				return GetFilterSorterLocalStorage(PeLocalStorage.AlbumFilterSorter);
			}
			case FilterSorterScene.BackgroundList: {
				return GetFilterSorterLocalStorage(PeLocalStorage.BackgroundFilterSorter);
			}
			case FilterSorterScene.PresentBox: {
                return null;
			}
		}

		return null;
	}

	private static Dictionary<string, string> GetFilterSorterLocalStorage(string data) {
		// A null stored string yields an empty dictionary, so every lookup falls back to defaults
		// just as it does for null.
		if (data == null) {
			return new Dictionary<string, string>();
		}
		// "sorter=Level;order=Asc" gives {sorter: Level, order: Asc}, and empty pieces from ";;"
		// are dropped. A piece without '=' throws IndexOutOfRangeException, and a repeated key
		// throws ArgumentException.
		return data.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
			.Select(p => p.Split('='))
			.ToDictionary(s => s[0], s => s[1]);
	}

	// シーンに合わせたに合わせたソーター・フィルターの設定を保存する
	private static void SaveFilterSorter(FilterSorterScene scene, Dictionary<string, string> data) {
		// Serialized before the scene check, even for scenes whose value is then discarded.
		string val = ConvertFilterSoterDictToString(data);
		switch (scene) {
			case FilterSorterScene.CardList: {
				PeLocalStorage.CardListFilterSorter = val;
				break;
			}
			case FilterSorterScene.DeckCardSelect: {
				PeLocalStorage.DeckCardSelectFilterSorter = val;
				break;
			}
			case FilterSorterScene.BaseCardGradeUp: {
				PeLocalStorage.BaseCardGradeUpFilterSorter = val;
				break;
			}
			case FilterSorterScene.BaseCardPowerUp: {
				PeLocalStorage.BaseCardPowerUpFilterSorter = val;
				break;
			}
			case FilterSorterScene.CardPowerUp: {
				PeLocalStorage.CardPowerUpFilterSorter = val;
				break;
			}
			case FilterSorterScene.MedalExchange: {
				PeLocalStorage.MedalExchangeFilterSorter = val;
				break;
			}
			case FilterSorterScene.SupporterSelect: {
				break;
			}
			case FilterSorterScene.SuitList: {
				PeLocalStorage.SuitFilterSorter = val;
				break;
			}
			case FilterSorterScene.ContentBoardList: {
				PeLocalStorage.ContentBoardFilterSorter = val;
				break;
			}
			case FilterSorterScene.StillList: {
				PeLocalStorage.StillFilterSorter = val;
				break;
			}
			case FilterSorterScene.Album: {
				PeLocalStorage.AlbumFilterSorter = val;
				break;
			}
			case FilterSorterScene.BackgroundList: {
				PeLocalStorage.BackgroundFilterSorter = val;
				break;
			}
			case FilterSorterScene.PresentBox: {
                break;
			}
		}
	}

	/// <summary>
	/// The inverse of GetFilterSorterLocalStorage. Values must contain no ';' or '=' to parse back;
	/// enum names and comma-joined ids meet this.
	/// </summary>
	private static string ConvertFilterSoterDictToString(Dictionary<string, string> filterSorterDict) {
		return string.Join(";", filterSorterDict.Select(delegate(KeyValuePair<string, string> x) {
	        return x.Key + "=" + x.Value;
		}).ToArray());
	}

	/// <summary>
	/// The table is rebuilt on every call. A SortCond not listed makes the indexer throw
	/// KeyNotFoundException.
	/// </summary>
	private static string GetSortCondName(SortCond sortCond) {
		var sortCondNameDict = new Dictionary<SortCond, string> {
			{ SortCond.Ability1, "ui_card_sort_cond_ability_1" }, { SortCond.Ability2, "ui_card_sort_cond_ability_2" }, { SortCond.Ability3, "ui_card_sort_cond_ability_3" }, { SortCond.AbilityTotal, "ui_card_sort_cond_ability_total" }, { SortCond.Acquired, "ui_card_sort_cond_acquired" }, { SortCond.Grade, "ui_card_sort_cond_grade" }, { SortCond.Id, "ui_card_sort_cond_id" }, { SortCond.Level, "ui_card_sort_cond_level" }, { SortCond.Rarity, "ui_card_sort_cond_rarity" }, { SortCond.SkillLevel, "ui_card_sort_cond_skill_level" }
		};
		
		return LocaleDM.GetText ("filter_sorter_cond", sortCondNameDict [sortCond]);
	}

	/// <summary>
	/// Same lookup pattern for card filters; an unlisted CardFilterCond throws
	/// KeyNotFoundException.
	/// </summary>
	private static string GetCardFilterCondName(CardFilterCond cardFilterCond) {
		var cardFilterCondNameDict = new Dictionary<CardFilterCond, string> {
			{ CardFilterCond.Acquired, "ui_card_filter_cond_acquired" }, { CardFilterCond.All, "ui_card_filter_cond_all" }, { CardFilterCond.Attribute1, "ui_card_filter_cond_attribute_1" }, { CardFilterCond.Attribute2, "ui_card_filter_cond_attribute_2" }, { CardFilterCond.Attribute3, "ui_card_filter_cond_attribute_3" }, { CardFilterCond.InDeck, "ui_card_filter_cond_in_deck" }, { CardFilterCond.NotCompleted, "ui_card_filter_cond_not_completed" }
		};
		
		return LocaleDM.GetText ("filter_sorter_cond", cardFilterCondNameDict [cardFilterCond]);	
	}

    /// <summary>
    /// Labels for the present box options built in GetFilterSorter, all taken from the
    /// filter_sorter_cond locale section.
    /// </summary>
    private static string GetPresentBoxFilterCondName(PresentBoxFilterCond presentBoxFilterCond) {
        var cardFilterCondNameDict = new Dictionary<PresentBoxFilterCond, string> {
            { PresentBoxFilterCond.All, "ui_present_box_filter_cond_all" }, { PresentBoxFilterCond.Card, "ui_present_box_filter_cond_card" }, { PresentBoxFilterCond.LivePoint, "ui_present_box_filter_cond_live_point" }, { PresentBoxFilterCond.Other, "ui_present_box_filter_cond_other" }, { PresentBoxFilterCond.SnsCoin, "ui_present_box_filter_cond_sns_coin" },
        };
        return LocaleDM.GetText("filter_sorter_cond", cardFilterCondNameDict[presentBoxFilterCond]);
    }

    /// <summary>
    /// Half-year names, also inserted into the year label format used by the story event time
    /// filter.
    /// </summary>
    private static string GetStoryEventTimeFilterCondName(StoryEventTimeFilterCond storyEventTimeFilterCond) {
		var storyEventTimeFilterCondNameDict = new Dictionary<StoryEventTimeFilterCond, string> {
			{ StoryEventTimeFilterCond.All, "ui_story_event_time_filter_cond_all" }, { StoryEventTimeFilterCond.H1, "ui_story_event_time_filter_cond_h1" }, { StoryEventTimeFilterCond.H2, "ui_story_event_time_filter_cond_h2" }
		};
		return LocaleDM.GetText ("filter_sorter_cond", storyEventTimeFilterCondNameDict [storyEventTimeFilterCond]);	
	}
}
}
