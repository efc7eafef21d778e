/*
 * Keeps a process-wide registry of named sub-scenes, grouped by the name of the scene that owns
 * them, and exposes the fixed set as static readonly instances. Each instance registers itself
 * from its private constructor, so declaring a field below is the whole act of adding a sub-scene.
 * The static lookups read that registry to find an entry by scene and sub-scene name, to pick a
 * scene's default sub-scene, or to report whether a scene has any sub-scenes. Every lookup reads
 * the static field subScenes, so the language runs the field initializers below, and registers
 * every entry, before any lookup can return.
 */
using System.Collections.Generic;
using System.Linq;

namespace Penguin {
  /// <summary>
  /// サブシーンの情報
  /// </summary>
  public sealed class SubSceneInfo {

    // サブシーン情報
    // 一意で主ではなく補助で使われるので、シーンNameとサブシーンNameだけで十分な情報
    private static Dictionary<string, Dictionary<string, SubSceneInfo>> subScenes;

    /// <summary>
    /// Registers the new instance under scene.Name, then under name, and creates the outer and
    /// inner dictionaries when they are first needed. Only the first instance for a given scene and
    /// name is stored. A later instance with the same pair is still constructed and assigned to its
    /// field, but no lookup will ever find it. isDefault marks the entry that
    /// GetDefaultSubSceneInfo returns, and each scene registered below marks exactly one.
    /// </summary>
    private SubSceneInfo(SceneInfo scene, string name, bool isDefault = false) {
      // Only the scene's name is kept, not the SceneInfo itself, and Transition resolves it back
      // with SceneInfo.GetSceneInfo.
      SceneName    = scene.Name;
      SubSceneName = name;
      IsDefault    = isDefault;

      // subScenes has no initializer, so it is still null when the first static field below runs
      // this constructor, and it is created here instead.
      if (subScenes == null) {
        subScenes = new Dictionary<string, Dictionary<string, SubSceneInfo>>();
      }

      // Scene names key the outer table, so sub-scenes of two SceneInfo objects that share a Name
      // end up in the same inner table.
      if (subScenes.ContainsKey(scene.Name) == false) {
        subScenes.Add(scene.Name, new Dictionary<string, SubSceneInfo>());
      }

      if (subScenes[scene.Name].ContainsKey(name) == false) {
        subScenes[scene.Name].Add(name, this);
      }
    }

    /// <summary>
    /// The registered name can differ from the field name: CardTop is stored as "Top",
    /// IdolStillViewer as "StillViewer", IdolBackgroundChange as "BackgroundChange" and StoryViewer
    /// as "StoryViewerSubScene", so string lookups must use these stored values.
    /// </summary>
    public string SceneName { get; private set; }
    public string SubSceneName { get; private set; }
    public bool IsDefault { get; private set; }

    /// <summary>
    /// サブシーン名からそのサブシーンが含まれるシーンを含んだSubSceneInfoを取得します
    /// </summary>
    public static SubSceneInfo GetSubSceneInfo(string subSceneName) {
      // Scans every scene's table and returns the first one that holds subSceneName, or null when
      // nothing matches or nothing is registered. All names registered below are distinct across
      // scenes, so the match is unique. If a name were shared, the scene that wins would follow
      // Dictionary enumeration order, which is not specified.
      if (subScenes != null) {
        foreach (var scene in subScenes.Values) {
          if (scene.ContainsKey(subSceneName) == false) {
            continue;
          }
          return scene[subSceneName];
        }
      }
      return null;
    }

    /// <summary>
    /// シーン名とサブシーン名から目的のSubSceneInfoを取得します
    /// </summary>
    public static SubSceneInfo GetSubSceneInfo(string sceneName, string subSceneName) {
      // Both names must match a registered pair. A sub-scene registered under a different scene
      // yields null, for example Splash looked up with the Home scene's name.
      if (subScenes != null && subScenes.ContainsKey(sceneName) && subScenes[sceneName].ContainsKey(subSceneName)) {
        return subScenes[sceneName][subSceneName];
      }
      return null;
    }

    /// <summary>
    /// シーン名からそのシーンのデフォルトサブシーンを取得します
    /// </summary>
    public static SubSceneInfo GetDefaultSubSceneInfo(string sceneName) {
      if (subScenes != null && subScenes.ContainsKey(sceneName)) {
        // When no entry is marked default, FirstOrDefault over key/value pairs returns a default
        // pair whose Value is null, so a registered scene without a default also gives null. If
        // several entries were marked, the first in enumeration order would win.
        return subScenes[sceneName].FirstOrDefault(x => x.Value.IsDefault).Value;
      }
      return null;
    }

    /// <summary>
    /// True only for scenes that registered at least one sub-scene. Nothing here removes entries,
    /// and only the initializers call the constructor, so the answer is fixed once they have run.
    /// </summary>
    public static bool HasSubScene(string sceneName) {
      if (subScenes != null) {
        return subScenes.ContainsKey(sceneName);
      }
      return false;
    }

    //ロード直後のサブシーン
    public static readonly SubSceneInfo Splash = new SubSceneInfo(SceneInfo.Title, "Splash", isDefault: true);

    //TITLEに入ってすぐのサブシーン
    public static readonly SubSceneInfo FirstTitle = new SubSceneInfo(SceneInfo.Title, "FirstTitle");

    //TITLEシーン内のサブシーン
    public static readonly SubSceneInfo Title = new SubSceneInfo(SceneInfo.Title, "Title");

    //HOMEに入ってすぐのサブシーン
    public static readonly SubSceneInfo Home = new SubSceneInfo(SceneInfo.Home, "Home", isDefault: true);

    //プロダクション入ってすぐのサブシーン(たっち)
    public static readonly SubSceneInfo IdolTouch = new SubSceneInfo(SceneInfo.Home, "IdolTouch");

    //プロダクション入ってすぐのサブシーン(たっちズーム)
    public static readonly SubSceneInfo IdolTouchZoom = new SubSceneInfo(SceneInfo.Home, "IdolTouchZoom");

    //ミッション
    public static readonly SubSceneInfo Mission = new SubSceneInfo(SceneInfo.Home, "Mission");

    //ストーリー選択シーンのデフォルトサブシーン
    public static readonly SubSceneInfo StorySelectTop = new SubSceneInfo(SceneInfo.StorySelect, "StorySelectTop", isDefault: true);

    //MainStory　Chapter選択
    public static readonly SubSceneInfo MainStoryChapter = new SubSceneInfo(SceneInfo.StorySelect, "MainStoryChapter");

    //MainStory　Episode一覧
    public static readonly SubSceneInfo MainStoryEpisode = new SubSceneInfo(SceneInfo.StorySelect, "MainStoryEpisode");

    //SideStory　Idol選択
    public static readonly SubSceneInfo SideStoryIdol = new SubSceneInfo(SceneInfo.StorySelect, "SideStoryIdol");

    //SideStory　カード選択
    public static readonly SubSceneInfo SideStoryCard = new SubSceneInfo(SceneInfo.StorySelect, "SideStoryCard");

    //SideStory　Card Episode一覧
    public static readonly SubSceneInfo SideStoryEpisode = new SubSceneInfo(SceneInfo.StorySelect, "SideStoryEpisode");

    //EventStory　章一覧
    public static readonly SubSceneInfo EventStoryChapter = new SubSceneInfo(SceneInfo.StorySelect, "EventStoryChapter");

    //EventStory　Episode一覧
    public static readonly SubSceneInfo EventStoryEpisode = new SubSceneInfo(SceneInfo.StorySelect, "EventStoryEpisode");

    //ストーリーシーンのデフォルトサブシーン
    public static readonly SubSceneInfo StorySubScene = new SubSceneInfo(SceneInfo.Story, "StorySubScene", isDefault: true);

    //カード表示シーンのデフォルトサブシーン
    public static readonly SubSceneInfo CardTop = new SubSceneInfo(SceneInfo.Card, "Top", isDefault: true);

    //編成画面
    public static readonly SubSceneInfo DeckEdit = new SubSceneInfo(SceneInfo.Card, "DeckEdit");

    //編成画面からアイドルタップ後のカード選択(編成内のカード選択)
    public static readonly SubSceneInfo DeckCardSelect = new SubSceneInfo(SceneInfo.Card, "DeckCardSelect");

    // パワーアップの時に強化するカードを選ぶサブシーン
    public static readonly SubSceneInfo PowerupBaseCardSelect = new SubSceneInfo(SceneInfo.Card, "PowerupBaseCardSelect");

    // パワーアップの時に素材のカードを選ぶサブシーン
    public static readonly SubSceneInfo PowerupCardSelect = new SubSceneInfo(SceneInfo.Card, "PowerupCardSelect");

    // グレードアップ対象カード選択サブシーン
    public static readonly SubSceneInfo GradeupBaseCardSelect = new SubSceneInfo(SceneInfo.Card, "GradeupBaseCardSelect");

    // グレードアップ素材カード選択サブシーン
    public static readonly SubSceneInfo GradeupCardSelect = new SubSceneInfo(SceneInfo.Card, "GradeupCardSelect");

    //カード一覧
    public static readonly SubSceneInfo CardList = new SubSceneInfo(SceneInfo.Card, "CardList");

    //メダル交換
    public static readonly SubSceneInfo MedalExchange = new SubSceneInfo(SceneInfo.Card, "MedalExchange");

    //担当ボード
    public static readonly SubSceneInfo ContentBoardSelect = new SubSceneInfo(SceneInfo.Card, "ContentBoardSelect");

    //ガシャシーンのデフォルトサブシーン
    public static readonly SubSceneInfo GachaTop = new SubSceneInfo(SceneInfo.Gacha, "GachaTop", isDefault: true);

    //ガシャ演出サブシーン
    public static readonly SubSceneInfo GachaAnimation = new SubSceneInfo(SceneInfo.Gacha, "GachaAnimation");

    //ガシャ結果サブシーン
    public static readonly SubSceneInfo GachaResult = new SubSceneInfo(SceneInfo.Gacha, "GachaResult");

    //アルバムシーンのデフォルトサブシーン
    public static readonly SubSceneInfo AlbumTop = new SubSceneInfo(SceneInfo.Album, "AlbumTop", isDefault: true);

    //アルバムの中のアイドル表示
    public static readonly SubSceneInfo AlbumInfo = new SubSceneInfo(SceneInfo.Album, "AlbumInfo");

    //アイドルのリビングアクセス後のサブシーン
    public static readonly SubSceneInfo IdolSelect = new SubSceneInfo(SceneInfo.Idol, "IdolSelect", isDefault: true);

    //リビング操作サブシーン
    public static readonly SubSceneInfo IdolTop = new SubSceneInfo(SceneInfo.Idol, "IdolTop");

    //衣装変更サブシーン
    public static readonly SubSceneInfo IdolSuit = new SubSceneInfo(SceneInfo.Idol, "IdolSuit");

    //プレゼントサブシーン
    public static readonly SubSceneInfo IdolLove = new SubSceneInfo(SceneInfo.Idol, "IdolLove");

    //写真撮影サブシーン
    public static readonly SubSceneInfo IdolStill = new SubSceneInfo(SceneInfo.Idol, "IdolStill");

    //ハートリンクサブシーン
    public static readonly SubSceneInfo HeartLink = new SubSceneInfo(SceneInfo.Idol, "HeartLink");

    //写りビューサブシーン
    public static readonly SubSceneInfo IdolStillViewer = new SubSceneInfo(SceneInfo.Idol, "StillViewer");

    //背景・背景効果変更サブシーン
    public static readonly SubSceneInfo IdolBackgroundChange = new SubSceneInfo(SceneInfo.Idol, "BackgroundChange");

    //ライブリザルトシーンのデフォルトサブシーン
    public static readonly SubSceneInfo LiveResult = new SubSceneInfo(SceneInfo.LiveResult, "LiveResult", isDefault: true);

    //獲得報酬画面サブシーン
    public static readonly SubSceneInfo UserReward = new SubSceneInfo(SceneInfo.LiveResult, "UserReward");

    //カード, 経験値(ifで存在カードがあったらこっちのみ兼UserRewardから直接登場)
    public static readonly SubSceneInfo CardExperience = new SubSceneInfo(SceneInfo.LiveResult, "CardExperience");


    //ライブ選択シーンのデフォルトサブシーン
    public static readonly SubSceneInfo LiveMusicSelect = new SubSceneInfo(SceneInfo.LivePrepare, "LiveMusicSelect", isDefault: true);

    //ライブ選択シーンのサポーター選択サブシーン
    public static readonly SubSceneInfo LiveSupporterSelect = new SubSceneInfo(SceneInfo.LivePrepare, "LiveSupporterSelect");

    //ライブ選択シーンの編成
    public static readonly SubSceneInfo LiveDeckSelect = new SubSceneInfo(SceneInfo.LivePrepare, "LiveDeckSelect");

    //ライブ編成後のランキング表示
    public static readonly SubSceneInfo LiveMusicRanking = new SubSceneInfo(SceneInfo.LivePrepare, "LiveMusicRanking");

    //ライブイベント選択シーンのデフォルトサブシーン
    public static readonly SubSceneInfo LiveEventTop = new SubSceneInfo(SceneInfo.LiveEvent, "LiveEventTop", isDefault: true);

    //ライブイベント曲選択
    public static readonly SubSceneInfo LiveEventMusicSelect = new SubSceneInfo(SceneInfo.LiveEvent, "LiveEventMusicSelect");

    //ライブイベントサポータ選択
    public static readonly SubSceneInfo LiveEventSupporterSelect = new SubSceneInfo(SceneInfo.LiveEvent, "LiveEventSupporterSelect");

    //ライブイベント編成(デッキ作成)
    public static readonly SubSceneInfo LiveEventDeckSelect = new SubSceneInfo(SceneInfo.LiveEvent, "LiveEventDeckSelect");

    //ライブイベントリザルトランキング
    public static readonly SubSceneInfo LiveEventRanking = new SubSceneInfo(SceneInfo.LiveEvent, "LiveEventRanking");

    //ランキング報酬(受け取らなかった分)
    public static readonly SubSceneInfo LiveEventReward = new SubSceneInfo(SceneInfo.LiveEvent, "LiveEventReward");

    //設定がメインのシーンのデフォルトサブシーン
    public static readonly SubSceneInfo Settings = new SubSceneInfo(SceneInfo.Settings, "Settings", isDefault: true);

    //サウンドテスト再生画面
    public static readonly SubSceneInfo SoundPlayer = new SubSceneInfo(SceneInfo.SoundTestPlayer, "SoundPlayer", isDefault: true);

    //ストーリービューア(ツール)
    public static readonly SubSceneInfo StoryViewer = new SubSceneInfo(SceneInfo.StoryViewer, "StoryViewerSubScene", isDefault: true);
  }
}
