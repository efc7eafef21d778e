/*
 * Builds the display data for one training entry from a master row. Condition fills the
 * placeholders in Title and Detail, and the reward item and its name come from ItemDM. MissionDM
 * supplies the clear state and a map of mission ids to the last read stage, which decides whether
 * the entry counts as new.
 */
using SelmeVel;
using Penguin.DM.Dbapi;
using Penguin.DM.SelmeVelDM;

namespace Penguin.DM {
	#region .-n-. 訓練リスト

	/// <summary>
	/// .-n-. 訓練一つひとつの内容の拡張. 報酬などのDM層では Penguin.DM.SelmeVel.Structure.Mission が扱われている。細分化する予定はない。
	/// </summary>
	public class Mission {
		#region constructor

		/// <summary>
		/// .-n-.訓練バナーをクリックしたときに呼ばれるコンストラクタ
		/// </summary>
		public Mission(MissionMaster.Row m) {
			TitleText = string.Format(m.Title, m.Condition);
			DetailText = string.Format(m.Detail, m.Condition);
			RewardItem = ItemDM.ToIItem(m.RewardItemType, m.RewardItemId, m.RewardItemGrade, m.RewardItemAmount);
			RewardText = RewardItem.Name;

			IsClear = MissionDM.IsClearMission(m);
			var missions = MissionDM.GetReadMissionIds();
			// If the read map holds stage 2 for this mission, a row at stage 3 is new and a row at
			// stage 2 is not. A mission with no read entry is always new.
			IsNew = missions.ContainsKey(m.Mission) ? m.Stage > missions[m.Mission] : true;
		}

		#endregion

		#region プロパティ


		/// <summary>訓練のタイトルテキスト</summary>
		public string TitleText { get; private set; }

		/// <summary>訓練の詳細テキスト</summary>
		public string DetailText { get; private set; }
		
		/// <summary>訓練の報酬</summary>
		public string RewardText { get; private set; }

		/// <summary>訓練を完了した時に獲得できる報酬</summary>
		public IItem RewardItem { get; private set; }

		/// <summary>訓練をクリアしている状態かどうか</summary>
		public bool IsClear { get; private set; }

		/// <summary>まだ既読になっていない新しい訓練かどうか</summary>
		public bool IsNew { get; private set; }

		#endregion

	}

	#endregion

}
