namespace Jackpot.Social.GameService {
	public enum GameServiceErrorType {
		FailedAuthentication,
		FailedReportAchievement,
		FailedLoadSharedData,
		FailedSaveSharedData,
		FailedReportLeaderboard,
		NotImplemented
	}
}
