namespace Jackpot.Social.GameService {
	/// <summary>
	/// 番号の付いた1回分の処理 (作り直しても同じ番号を引き継ぐ)
	/// </summary>
	public abstract class Context {
		private static int lastId;

		protected Context() : this(++lastId) {
		}

		protected Context(int id) {
			this.Id = id;
		}

		public int Id {
			get;
			private set;
		}

		public abstract void Execute();
	}
}
