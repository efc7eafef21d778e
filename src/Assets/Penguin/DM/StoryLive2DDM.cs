namespace Penguin.DM
{
  public static class StoryLive2DDM
  {
    /// <summary>
    /// Both methods create a new object on every call, with no caching here.
    /// </summary>
    public static Suit GetSuit(int suitId)
    {
      return new Suit(suitId);
    }

    public static VoiceMotion GetVoiceMotion(string voiceMotionId)
    {
      return VoiceMotion.SelmeVelCreate(voiceMotionId);
    }
  }
}
