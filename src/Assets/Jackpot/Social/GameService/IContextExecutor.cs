namespace Jackpot.Social.GameService {
	/// <summary>
	/// <see cref="Context"/> を実行するもの
	/// </summary>
	public interface IContextExecutor<T> where T : Context {
		bool CanExecute(T context);

		void Execute(T context);
	}
}
