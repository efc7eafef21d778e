using System;
using System.Collections.Generic;
using System.Linq;

namespace Penguin.DM
{
  public static class StorySelectDM
  {
    public static string EventStoryThumbnailPath
    {
      get
      {
        return "Textures/UI/03_Story/ui_story_004";
      }
    }

    public static string EventStoryEmptyDialogTitle
    {
      get
      {
        return LocaleDM.GetText("story", "ui_View_Story_EventStoryEmptyDialog_Title");
      }
    }

    public static string EventStoryEmptyDialogMessage
    {
      get
      {
        return LocaleDM.GetText("story", "ui_View_Story_EventStoryEmptyDialog_Message");
      }
    }

    public static bool IsEventStoryExists
    {
      get
      {
        // True for any live event, whether or not it has episodes.
        return Enumerable.Any<SelmeVel.Structure.LiveEvent>((IEnumerable<SelmeVel.Structure.LiveEvent>) SelmeVel.State.Inst.LiveEventList);
      }
    }

    /// <summary>
    /// The checks run from cheapest to costliest, and any one returning true stops the rest.
    /// </summary>
    public static bool HasUnreadMainStory
    {
      get
      {
        foreach (KeyValuePair<int, SelmeVel.Structure.UserStoryMainPart> current in Penguin.DM.SelmeVelDM.UserDM.UserStoryMainPartById)
        {
          int? readEpisodeNo = current.Value.ReadEpisodeNo;
          // The HasValue check flags never-read parts even when NewEpisodeNo equals the default 0.
          if (current.Value.NewEpisodeNo != readEpisodeNo.GetValueOrDefault() || !readEpisodeNo.HasValue)
            return true;
        }
        // With no story main point, only the per-part checks above can report unread.
        if (Penguin.DM.SelmeVelDM.UserDM.StoryMainPoint == 0)
          return false;
        List<Penguin.DM.Dbapi.StoryMainMaster.Row> mainRows = Enumerable.ToList<Penguin.DM.Dbapi.StoryMainMaster.Row>(Penguin.DM.Dbapi.StoryMainMaster.Select(string.Empty));
        List<Penguin.DM.Dbapi.StoryMainPartMaster.Row> partRows = Enumerable.ToList<Penguin.DM.Dbapi.StoryMainPartMaster.Row>(Penguin.DM.Dbapi.StoryMainPartMaster.Select(string.Empty));
        Dictionary<int, int> episodeCountByPartId = Enumerable.ToDictionary<Penguin.DM.Dbapi.StoryMainPartMaster.Row, int, int>((IEnumerable<Penguin.DM.Dbapi.StoryMainPartMaster.Row>) partRows, (Func<Penguin.DM.Dbapi.StoryMainPartMaster.Row, int>) (k => k.Id), (Func<Penguin.DM.Dbapi.StoryMainPartMaster.Row, int>) (v => Enumerable.Count<Penguin.DM.Dbapi.StoryMainMaster.Row>(Enumerable.Where<Penguin.DM.Dbapi.StoryMainMaster.Row>((IEnumerable<Penguin.DM.Dbapi.StoryMainMaster.Row>) mainRows, (Func<Penguin.DM.Dbapi.StoryMainMaster.Row, bool>) (m => m.ChapterNo == v.ChapterNo && m.PartNo == v.PartNo)))));
        foreach (KeyValuePair<int, SelmeVel.Structure.UserStoryMainPart> current in Penguin.DM.SelmeVelDM.UserDM.UserStoryMainPartById)
        {
          int? readEpisodeNo = current.Value.ReadEpisodeNo;
          // Throws KeyNotFoundException if a user part id is absent from the part master.
          if (readEpisodeNo.HasValue && readEpisodeNo.GetValueOrDefault() < episodeCountByPartId[current.Key])
            return true;
        }
        int clearChapter = 0;
        Penguin.DM.Dbapi.LiveDifficultyMaster.Row[] difficultyRows = Enumerable.ToArray<Penguin.DM.Dbapi.LiveDifficultyMaster.Row>(Penguin.DM.Dbapi.LiveDifficultyMaster.Select(string.Empty));
        List<int> chapterNos = Enumerable.ToList<int>(Enumerable.OrderBy<int,int>(Enumerable.Distinct<int>(Enumerable.Select<Penguin.DM.Dbapi.StoryMainPartMaster.Row,int>((IEnumerable<Penguin.DM.Dbapi.StoryMainPartMaster.Row>) partRows, (Func<Penguin.DM.Dbapi.StoryMainPartMaster.Row,int>) (p => p.ChapterNo))), (Func<int,int>) (x => x)));
        // The first chapter is always reachable. Each later chapter is reachable only when every
        // part of the previous chapter is cleared. The walk stops at the first chapter that is
        // not.
        foreach (var chapter in Enumerable.Select((IEnumerable<int>) chapterNos, (c, i) => new { ChapterNo = c, Index = i }))
        {
          if (chapter.Index == 0)
          {
            clearChapter = chapter.ChapterNo;
          }
          else
          {
            int prevChapterNo = chapterNos[chapter.Index - 1];
            IEnumerable<Penguin.DM.Dbapi.StoryMainPartMaster.Row> source = Enumerable.Where<Penguin.DM.Dbapi.StoryMainPartMaster.Row>((IEnumerable<Penguin.DM.Dbapi.StoryMainPartMaster.Row>) partRows, (Func<Penguin.DM.Dbapi.StoryMainPartMaster.Row,bool>) (p => p.ChapterNo == prevChapterNo));
            int clearedPartCount = 0;
            foreach (Penguin.DM.Dbapi.StoryMainPartMaster.Row part in source)
            {
              bool flag = false;
              foreach (Penguin.DM.Dbapi.LiveDifficultyMaster.Row difficulty in Enumerable.Where<Penguin.DM.Dbapi.LiveDifficultyMaster.Row>((IEnumerable<Penguin.DM.Dbapi.LiveDifficultyMaster.Row>) difficultyRows, (Func<Penguin.DM.Dbapi.LiveDifficultyMaster.Row,bool>) (d => d.LiveId == part.LiveId)))
              {
                SelmeVel.Structure.UserLiveDifficulty userLiveDifficulty = (SelmeVel.Structure.UserLiveDifficulty) null;
                // One cleared difficulty at or above the part's ClearDifficulty is enough to count
                // the part.
                if (Penguin.DM.SelmeVelDM.UserDM.UserLiveDifficultyById.TryGetValue(difficulty.Id, out userLiveDifficulty) && (int) difficulty.Difficulty >= (int) part.ClearDifficulty && userLiveDifficulty.ClearCount >= 1)
                {
                  flag = true;
                  break;
                }
              }
              if (flag)
                clearedPartCount++;
            }
            if (clearedPartCount == Enumerable.Count<Penguin.DM.Dbapi.StoryMainPartMaster.Row>(source))
              clearChapter = chapter.ChapterNo;
            else
              break;
          }
        }
        // Example: chapter 1 has 3 parts, all cleared, and chapter 2 has 2 parts, so clearChapter
        // is 2. With 4 user part entries, 5 > 4 returns true.
        return Enumerable.Count<Penguin.DM.Dbapi.StoryMainPartMaster.Row>(Enumerable.Where<Penguin.DM.Dbapi.StoryMainPartMaster.Row>((IEnumerable<Penguin.DM.Dbapi.StoryMainPartMaster.Row>) partRows, (Func<Penguin.DM.Dbapi.StoryMainPartMaster.Row,bool>) (p => p.ChapterNo <= clearChapter))) > Enumerable.Count<KeyValuePair<int, SelmeVel.Structure.UserStoryMainPart>>((IEnumerable<KeyValuePair<int, SelmeVel.Structure.UserStoryMainPart>>) Penguin.DM.SelmeVelDM.UserDM.UserStoryMainPartById);
      }
    }

    public static bool HasUnreadSideStory
    {
      get
      {
        // Sums the side episodes available across owned cards and compares that total with the
        // number read. Cards with 2 and 1 episodes and 2 read return true.
        return Enumerable.Sum(Enumerable.Select<KeyValuePair<int, SelmeVel.Structure.UserCardUnique>,int>((IEnumerable<KeyValuePair<int, SelmeVel.Structure.UserCardUnique>>) Penguin.DM.SelmeVelDM.UserDM.UserCardUniqueByCardId, (Func<KeyValuePair<int, SelmeVel.Structure.UserCardUnique>,int>) (c => c.Value.StorySideNo))) > Enumerable.Count<KeyValuePair<int, SelmeVel.Structure.UserStorySide>>((IEnumerable<KeyValuePair<int, SelmeVel.Structure.UserStorySide>>) Penguin.DM.SelmeVelDM.UserDM.UserStorySideById);
      }
    }

    public static bool HasUnreadEventStory
    {
      get
      {
        // Any marathon entry without ReadAt counts as unread.
        return Enumerable.Any<KeyValuePair<int, SelmeVel.Structure.UserStoryEventMarathon>>((IEnumerable<KeyValuePair<int, SelmeVel.Structure.UserStoryEventMarathon>>) Penguin.DM.SelmeVelDM.UserDM.UserStoryEventMarathonById, (Func<KeyValuePair<int, SelmeVel.Structure.UserStoryEventMarathon>,bool>) (e => !e.Value.ReadAt.HasValue));
      }
    }

    public static BackgroundTheme GetBackgroundImageAssetTheme()
    {
      return new BackgroundTheme();
    }
  }
}
