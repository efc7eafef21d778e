using System;
using System.Collections.Generic;
using System.Linq;

namespace Penguin.DM
{
  public static class StoryDM
  {
    /// <summary>
    /// Exact type comparison returns false for main and prologue stories and true for any other
    /// type, including subclasses of those two.
    /// </summary>
    public static bool IsEnableRepeatVoice(IStoryParam storyParam)
    {
      if (storyParam.GetType() != typeof (StoryMainParam))
        return storyParam.GetType() != typeof (StoryPrologueParam);
      return false;
    }

    /// <summary>
    /// A prologue always succeeds at once. Other types call onSuccess either immediately when
    /// already read, or after the read request's response arrives.
    /// </summary>
    public static void FinishScenario(IStoryParam storyParam, System.Action onSuccess)
    {
      if (storyParam.GetType() == typeof (StoryPrologueParam))
      {
        onSuccess();
      }
      else
      {
        if (storyParam.GetType() == typeof (StoryMainParam))
        {
          StoryMainParam storyMainParam = (StoryMainParam) storyParam;
          // The indexer throws KeyNotFoundException if the user has no entry for this part.
          int? readEpisodeNo = Penguin.DM.SelmeVelDM.UserDM.UserStoryMainPartById[Penguin.DM.Dbapi.StoryMainPartMaster.Get(storyMainParam.ChapterNo, storyMainParam.PartNo).Id].ReadEpisodeNo;
          if (readEpisodeNo.HasValue && readEpisodeNo.Value >= storyMainParam.EpisodeNo)
            onSuccess();
          else
            new SelmeVel.SVAPI.HasReadStoryMain().Send(new SelmeVel.Structure.StoryReadMainRequest(storyMainParam.ChapterNo, storyMainParam.PartNo, storyMainParam.EpisodeNo), (System.Action<SelmeVel.Structure.UserModelResponse>) (res =>
            {
              // The copy must be taken before UpdateUserModel so SetInfoTrigger can compare the
              // old model with the updated one.
              SelmeVel.Structure.UserModel userModelDiff = new SelmeVel.Structure.UserModel(SelmeVel.State.Inst.UserModel);
              Penguin.DM.SelmeVelDM.UserModelDiffDM.UpdateUserModel(res.UserModel);
              Penguin.DM.SelmeVelDM.InfoTriggerCoreDM.SetInfoTrigger(userModelDiff);
              onSuccess();
            }));
        }
        if (storyParam.GetType() == typeof (StorySideParam))
        {
          StorySideParam storySideParam = (StorySideParam) storyParam;
          // A side episode counts as read once its master id is a key of the user's side stories.
          if (Enumerable.Contains<int>((IEnumerable<int>) SelmeVel.State.Inst.UserModel.UserStorySideById.Keys, Penguin.DM.Dbapi.StorySideMaster.Get(storySideParam.CardId, storySideParam.EpisodeNo).Id))
            onSuccess();
          else
            new SelmeVel.SVAPI.HasReadStorySide().Send(new SelmeVel.Structure.StoryReadSideRequest(storySideParam.CardId, storySideParam.EpisodeNo), (System.Action<SelmeVel.Structure.UserModelResponse>) (res =>
            {
              SelmeVel.Structure.UserModel userModelDiff = new SelmeVel.Structure.UserModel(SelmeVel.State.Inst.UserModel);
              Penguin.DM.SelmeVelDM.UserModelDiffDM.UpdateUserModel(res.UserModel);
              Penguin.DM.SelmeVelDM.InfoTriggerCoreDM.SetInfoTrigger(userModelDiff);
              onSuccess();
            }));
        }
        else
        {
          if (!(storyParam.GetType() == typeof (StoryEventParam)))
            return;
          StoryEventParam storyEventParam = (StoryEventParam) storyParam;
          // First throws InvalidOperationException if the event or episode is not in
          // LiveEventList.
          SelmeVel.Structure.LiveEvent liveEvent = Enumerable.First<SelmeVel.Structure.LiveEvent>((IEnumerable<SelmeVel.Structure.LiveEvent>) SelmeVel.State.Inst.LiveEventList, (Func<SelmeVel.Structure.LiveEvent,bool>) (x => x.EventId == storyEventParam.ChapterId));
          SelmeVel.Structure.StoryEventEpisode eventEpisode = Enumerable.First<SelmeVel.Structure.StoryEventEpisode>((IEnumerable<SelmeVel.Structure.StoryEventEpisode>) liveEvent.StoryEventEpisodeList, (Func<SelmeVel.Structure.StoryEventEpisode,bool>) (x => x.EpisodeNo == storyEventParam.EpisodeNo));
          // A marathon entry without ReadAt still counts as unread and triggers the request.
          if (Penguin.DM.SelmeVelDM.UserDM.UserStoryEventMarathonById.ContainsKey(eventEpisode.UniqueId) && Penguin.DM.SelmeVelDM.UserDM.UserStoryEventMarathonById[eventEpisode.UniqueId].ReadAt.HasValue)
            onSuccess();
          else
            new SelmeVel.SVAPI.HasReadStoryEventMarathon().Send(new SelmeVel.Structure.StoryReadEventMarathonRequest(storyEventParam.ChapterId, storyEventParam.EpisodeNo), (System.Action<SelmeVel.Structure.UserModelResponse>) (res =>
            {
              SelmeVel.Structure.UserModel userModelDiff = new SelmeVel.Structure.UserModel(SelmeVel.State.Inst.UserModel);
              Penguin.DM.SelmeVelDM.UserModelDiffDM.UpdateUserModel(res.UserModel);
              Penguin.DM.SelmeVelDM.InfoTriggerCoreDM.SetInfoTrigger(userModelDiff);
              onSuccess();
            }));
        }
      }
    }

    public static bool IsEnableStoryAutoPlay()
    {
      // A stored setting always wins. The constant applies only when nothing has been saved.
      if (SelmeVel.PeLocalStorage.GameSettingEnableStoryAutoPlay.HasValue)
        return Convert.ToBoolean(SelmeVel.PeLocalStorage.GameSettingEnableStoryAutoPlay.Value);
      return Penguin.DM.Dbapi.Constant.EnableStoryAutoPlayDefault;
    }

    public class StoryUnlockContent
    {
      public StoryUnlockContent(Penguin.DM.Dbapi.StoryContentType type, string fullScreenImageAssetPath, string title, string message)
      {
        this.Type = type;
        this.ImageAssetPath = fullScreenImageAssetPath;
        this.Title = title;
        this.Message = message;
      }

      /// <summary>
      /// Only Type can change after construction.
      /// </summary>
      public Penguin.DM.Dbapi.StoryContentType Type { get; set; }

      public string ImageAssetPath { get; private set; }

      public string Title { get; private set; }

      public string Message { get; private set; }
    }
  }
}
