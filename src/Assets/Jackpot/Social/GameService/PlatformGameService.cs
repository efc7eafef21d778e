using System.Collections.Generic;

namespace Jackpot.Social.GameService {
	/// <summary>
	/// 端末のゲームサービス (実績、リーダーボード、共有データ) の窓口
	/// </summary>
	public class PlatformGameService {
		private static readonly PlatformGameService instance = new PlatformGameService();
		private readonly Queue<ReportAchievementContext> waitingReports = new Queue<ReportAchievementContext>();
		private AbstractGameService service;

		public static PlatformGameService Instance {
			get { return instance; }
		}

		public void Initialize(SuccessAuthenticationDelegate successAuthentication, FailureAuthenticationDelegate failureAuthentication, bool enableSharedData, bool authenticate) {
			if (this.service != null) {
				this.service.Dispose();
			}
			this.service = new GameServiceAndroid(successAuthentication, failureAuthentication, enableSharedData);
			if (authenticate) {
				this.service.Authenticate();
			}
			this.ExecuteWaitingReports();
		}

		public void Authenticate(SuccessAuthenticationDelegate successAuthentication, FailureAuthenticationDelegate failureAuthentication) {
			if (this.service == null) {
				if (failureAuthentication != null) {
					failureAuthentication(GameServiceError.FailedAuthentication("game service is not initialized"));
				}
				return;
			}
			this.service.Authenticate(successAuthentication, failureAuthentication);
		}

		public bool IsSignedIn() {
			return this.service != null && this.service.IsSignedIn();
		}

		public string PlayerIdentifier() {
			return this.service == null ? string.Empty : this.service.PlayerIdentifier();
		}

		public void ShowAchievements() {
			if (this.service != null) {
				this.service.ShowAchievements();
			}
		}

		/// <summary>
		/// 実績を報告します。報告中なら前の報告が終わってから送ります。
		/// </summary>
		public void ReportAchievement(ReportAchievementContext context) {
			this.waitingReports.Enqueue(context
				.OnSuccessReport(() => {
					if (context.SuccessReport != null) {
						context.SuccessReport();
					}
					this.ExecuteWaitingReports();
				})
				.OnFailureReport(error => {
					if (context.FailureReport != null) {
						context.FailureReport(error);
					}
					this.ExecuteWaitingReports();
				}));
			this.ExecuteWaitingReports();
		}

		private void ExecuteWaitingReports() {
			while (this.service != null && this.waitingReports.Count > 0 && this.service.CanExecute(this.waitingReports.Peek())) {
				this.service.Execute(this.waitingReports.Dequeue());
			}
		}
	}
}
