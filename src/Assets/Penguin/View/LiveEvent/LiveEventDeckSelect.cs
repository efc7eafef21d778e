/*
 * Live event deck selection; after the base load it shows the scene's user status.
 */
namespace Penguin.View.LiveEvent
{
	/// <summary>
	/// ライブイベント用のデッキ選択
	/// </summary>
	public class LiveEventDeckSelect :
	LivePrepare.LiveDeckSelect
	{
		#region フレームワークメソッド
		public override void OnLoad()
		{
			base.OnLoad();
			(entryPointBase as EntryPoint).SetActiveUserStatus(true);
		}
		#endregion
	}
}
