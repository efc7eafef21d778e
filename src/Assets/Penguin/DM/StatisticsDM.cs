namespace Penguin.DM
{
  public static class StatisticsDM
  {
    /// <summary>
    /// The user id is forwarded unchanged to the statistics collector.
    /// </summary>
    public static void SetUserHasInstall(string uid)
    {
      SelmeVel.Statistics.CollectUserSetup(uid);
    }
  }
}
