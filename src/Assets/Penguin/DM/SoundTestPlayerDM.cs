namespace Penguin.DM
{
  public static class SoundTestPlayerDM
  {
    /// <summary>
    /// The name is passed through as-is, with no story validation list check.
    /// </summary>
    public static SoundCueInfo GetSoundCueInfoFromSoundTestPlayer(string cueName)
    {
      return SoundCueInfo.SelmeVelCreate(cueName);
    }
  }
}
