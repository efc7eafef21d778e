/*
 * Resolves the Live2D suit and card-mode voice motions for the card id held in
 * SelmeVel.State.Inst.FavoriteIdolCardId.
 */
using Penguin.DM.SelmeVelDM;

namespace Penguin.DM
{
	public static class CardLive2DDM
	{

		public static Suit GetSuit()
		{
			// The id is read on every call, so a changed favourite shows up in later lookups
			// because nothing is cached here.
			return Live2DDM.GetSuit(SelmeVel.State.Inst.FavoriteIdolCardId);
		}

		public static VoiceMotion GetWaitingVoiceMotion()
		{
			return Live2DDM.GetWaitingVoiceMotion(Live2DDM.Mode.Card, SelmeVel.State.Inst.FavoriteIdolCardId);
		}

		public static VoiceMotion GetLoginVoiceMotion()
		{
			return Live2DDM.GetLoginVoiceMotion(Live2DDM.Mode.Card, SelmeVel.State.Inst.FavoriteIdolCardId);
		}

		public static VoiceMotion GetTouchVoiceMotion(string[] partsNames)
		{
			return Live2DDM.GetTouchVoiceMotion(Live2DDM.Mode.Card, SelmeVel.State.Inst.FavoriteIdolCardId, partsNames, false);
		}
	}
}
