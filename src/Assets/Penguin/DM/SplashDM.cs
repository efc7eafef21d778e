using System.Collections.Generic;

namespace Penguin.DM
{
  public static class SplashDM
  {
    public static void InitializeBilling()
    {
    }

    public static void InitializeFirebase()
    {
    }

    /// <summary>
    /// This is the only initializer here that calls anything.
    /// </summary>
    public static void InitializeKlabid()
    {
      SelmeVel.RennotoId.Initialize();
    }

    public static void InitializeTwitter()
    {
    }

    public static void ChooseTitleBgmCue()
    {
      List<string> cues = new List<string>()
      {
        "bgm_0000_001_",
        "bgm_0000_002_"
      };
      // Range's argument must stay equal to the list length so the index stays within the list.
      SelmeVel.PeLocalStorage.TitleBgmCue = cues[SelmeVel.UIRandom.Range(2)];
    }
  }
}
