/*
 * Turns per-idol master rows into Live2D display settings: body offsets for the normal and UI
 * scenes, lip-sync tuning, and per-motion mouth size and blink rules. Master values are stored
 * scaled by 10000 and divided back into floats here, so a stored 2500 becomes 0.25. Offset and
 * mouth lookups that find no row fall back to neutral values. Only face-type motions are checked
 * against the mouth and blink masters, which are keyed by motion path.
 */
using Penguin.DM.Dbapi;
using SelmeVel;
using Penguin.DM.SelmeVelDM;

namespace Penguin.DM
{
    /**
     * アイドルのLive2Dに関するロジック
     */
    public static partial class Live2DDM
    {
        /**
         * Live2D のオフセットを取得する
         * 各オフセットはイーストエンジン設定値の 1 / 10000 まで対応する
         * マスターが設定されていない場合は
         * X,Y: 0 / Scale: 1 のオフセットを返す
         *
         * @param idolId アイドル ID
         * @return Live2D のオフセット
         */
        public struct OffsetTransform
        {
            public float X;
            public float Y;
            public float Scale;
        }

        /// <summary>
        /// Reads the idol's normal-scene offset. Multiplying by 1f keeps the division in floating
        /// point, so an OffsetScale of 12000 yields a Scale of 1.2.
        /// </summary>
        public static OffsetTransform GetOffsetTransform(int idolId) {
            IdolVoiceMotionPositionMaster.Row row = IdolVoiceMotionPositionMaster.Get(idolId);

            // With no master row, this returns the identity transform: no shift and unscaled, so
            // the model draws at its default place and size.
            if (row == null) {
                return new OffsetTransform() { X = 0f, Y = 0f, Scale = 1f };
            }

            return new OffsetTransform()
            {
                X = row.OffsetX * 1f / 10000f,
                Y = row.OffsetY * 1f / 10000f,
                Scale = row.OffsetScale * 1f / 10000f
            };
        }

        /// <summary>
        /// Uses the same conversion as GetOffsetTransform but reads the Ui columns of the same row,
        /// so the UI scene can position and size the model separately.
        /// </summary>
        public static OffsetTransform GetUISceneOffsetTransform(int idolId)
        {
            IdolVoiceMotionPositionMaster.Row row = IdolVoiceMotionPositionMaster.Get(idolId);

            if (row == null)
            {
                return new OffsetTransform() { X = 0f, Y = 0f, Scale = 1f };
            }

            return new OffsetTransform()
            {
                X = row.UiOffsetX * 1f / 10000f,
                Y = row.UiOffsetY * 1f / 10000f,
                Scale = row.UiOffsetScale * 1f / 10000f
            };
        }

        /// <summary>
        /// Builds a LipSyncConfig from six master values, each divided by 10000 and passed in the
        /// constructor's argument order. For example, an AmplitudeScale of 15000 becomes 1.5.
        /// </summary>
        public static LipSyncConfig GetLipSyncConfig(int idolId) {
            IdolLipSyncMaster.Row row = IdolLipSyncMaster.Get(idolId);

            return new LipSyncConfig(
                    row.AmplitudeScale / 10000f,
                    row.SlienceThreshold / 10000f,
                    row.SamplingThreshold / 10000f,
                    row.FullOpenAmplitudeLine / 10000f,
                    row.LipFullOpenBaseSize / 10000f,
                    row.LipHalfOpenBaseSize / 10000f
            );
        }

        /**
         * モーションのタイプが表情だった場合に対象のモーションのMouthAmplitudeを返す
         * 存在しない場合はデフォルトの1.0を返す
         * @param motion
         * @return MouthSizeRatio
         */
        public static MouthSizeRatio GetMouthSizeRatioByMotion(Motion motion)
        {
            // Only face motions can carry a mouth size entry, so body or other motion types always
            // get ratio 1.0.
            if (motion.Type == MotionType.Face)
            {
                MouthSizeRatioMaster.Row mouthRatioMaster = MouthSizeRatioMaster.Get(motion.Path);
                // A found row is wrapped directly, while a missing one gets the default ratio 1.0
                // tied to the same path.
                return mouthRatioMaster != null ? new MouthSizeRatio(mouthRatioMaster) : new MouthSizeRatio(motion.Path, 1.0f);
            }

            return new MouthSizeRatio(motion.Path, 1.0f);
        }

        /**
         * モーションのタイプが表情だった場合に対象のモーションがまばたきを除外するものかを返す
         * @param motion
         * @return まばたきを除外するか
         */
        public static bool IsBlinkDisabledMotion(Motion motion)
        {
            if (motion.Type == MotionType.Face)
            {
                // The presence of a row for the path is enough to mark the face motion as
                // suppressing blinks; no field of the row is read.
                var motionWithoutBlinkMaster = MotionWithoutBlinkMaster.Get(motion.Path);
                return motionWithoutBlinkMaster != null;
            }

            return false;
        }

        /**
         * お気に入り衣装の取得
         */
        public static Suit GetFavoriteSuit()
        {
            var favoriteSuitIdolCardId = State.Inst.FavoriteIdolCardId;
            // A card ID of 0 means no favorite is set, so callers must handle a null suit.
            if (favoriteSuitIdolCardId == 0)
            {
                return null;
            }
            return GetSuit(favoriteSuitIdolCardId);
        }
    }
}
