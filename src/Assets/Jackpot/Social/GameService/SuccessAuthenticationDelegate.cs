namespace Jackpot.Social.GameService {
	public delegate void SuccessAuthenticationDelegate();
}
