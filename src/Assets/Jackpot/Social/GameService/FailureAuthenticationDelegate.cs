namespace Jackpot.Social.GameService {
	public delegate void FailureAuthenticationDelegate(GameServiceError error);
}
