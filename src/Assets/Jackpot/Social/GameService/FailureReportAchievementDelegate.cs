namespace Jackpot.Social.GameService {
	public delegate void FailureReportAchievementDelegate(GameServiceError error);
}
