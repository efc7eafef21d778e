/*
 * Supplies dialog presentation data through static members: sound cues, a default full-screen
 * background theme and dialog strings. Each sound property builds a new SoundCueInfo through
 * SoundCueInfo.SelmeVelCreate on every read. Connection-retry and common yes/no/button texts come
 * from EmbeddedTextDM, keyed by "DialogDM." plus the member name. Disconnect, asset-update and
 * runtime-error texts come from LocaleDM's "common" table. The class holds no state, so every call
 * does a fresh lookup or allocation.
 */
using Penguin.DM.SelmeVelDM;

namespace Penguin.DM
{
    public static class DialogDM
    {
        /// <summary>
        /// Sound properties return a new object on each access, so callers never share an instance.
        /// FullScreenOpenSE and FullScreenCloseSE reuse the same cue ids as OpenSE and CloseSE.
        /// </summary>
        public static SoundCueInfo OpenSE
        {
            get { return SoundCueInfo.SelmeVelCreate("se_0623"); }
        }

        public static SoundCueInfo CloseSE
        {
            get { return SoundCueInfo.SelmeVelCreate("se_0624"); }
        }

        public static SoundCueInfo FullScreenOpenSE
        {
            get { return SoundCueInfo.SelmeVelCreate("se_0623"); }
        }

        public static SoundCueInfo FullScreenCloseSE
        {
            get { return SoundCueInfo.SelmeVelCreate("se_0624"); }
        }

        public static SoundCueInfo YesButtonSE
        {
            get { return SoundCueInfo.SelmeVelCreate("se_0602"); }
        }

        public static SoundCueInfo NoButtonSE
        {
            get { return SoundCueInfo.SelmeVelCreate("se_0604"); }
        }

        /// <summary>
        /// CloseButtonSE uses the same cue id as NoButtonSE, but the id is written separately in
        /// each property, so editing one leaves the other unchanged.
        /// </summary>
        public static SoundCueInfo CloseButtonSE
        {
            get { return SoundCueInfo.SelmeVelCreate("se_0604"); }
        }

        /// <summary>
        /// Returns a new BackgroundTheme from a fixed resource path on every call.
        /// </summary>
        public static BackgroundTheme GetDefaultFullScreenBackgroundTheme()
        {
            return new BackgroundTheme("Textures/Background/UI/ui_bg_0001_12");
        }

        /// <summary>
        /// The embedded-text keys are string literals matching the method names, so renaming a
        /// method does not change its key.
        /// </summary>
        public static string ConnectionErrorRetryTitle()
        {
            return EmbeddedTextDM.GetEmbeddedText("DialogDM.ConnectionErrorRetryTitle");
        }

        public static string ConnectionErrorRetryMessage()
        {
            return EmbeddedTextDM.GetEmbeddedText("DialogDM.ConnectionErrorRetryMessage");
        }

        public static string ConnectionErrorRetryButtonText()
        {
            return EmbeddedTextDM.GetEmbeddedText("DialogDM.ConnectionErrorRetryButtonText");
        }

        public static string ConnectionErrorRetryBackToTitleButtonText()
        {
            return EmbeddedTextDM.GetEmbeddedText("DialogDM.ConnectionErrorRetryBackToTitleButtonText");
        }

        /// <summary>
        /// This method and the error-text methods below read LocaleDM's "common" category. In each
        /// title/message pair, the title key ends in _1 and the message key ends in _2.
        /// </summary>
        public static string DisconnectedTitle()
        {
            return LocaleDM.GetText("common", "ui_View_Common_Disconnected_Dialog_1");
        }

        public static string DisconnectedMessage()
        {
            return LocaleDM.GetText("common", "ui_View_Common_Disconnected_Dialog_2");
        }

        public static string GetNeedUpdateAssetErrorTitle()
        {
            return LocaleDM.GetText("common", "ui_View_Common_SystemMessageDialog_1");
        }

        public static string GetNeedUpdateAssetErrorMessage()
        {
            return LocaleDM.GetText("common", "ui_View_Common_SystemMessageDialog_2");
        }

        public static string GetRuntimeErrorTitle()
        {
            return LocaleDM.GetText("common", "ui_View_Common_RuntimeError_Dialog_1");
        }

        public static string GetRuntimeErrorMessage()
        {
            return LocaleDM.GetText("common", "ui_View_Common_RuntimeError_Dialog_2");
        }

        /// <summary>
        /// The yes/no texts and their button variants are separate keys, so they can differ.
        /// </summary>
        public static string GetCommonYesText()
        {
            return EmbeddedTextDM.GetEmbeddedText("DialogDM.GetCommonYesText");
        }

        public static string GetCommonNoText()
        {
            return EmbeddedTextDM.GetEmbeddedText("DialogDM.GetCommonNoText");
        }

        public static string GetCommonYesButtonText()
        {
            return EmbeddedTextDM.GetEmbeddedText("DialogDM.GetCommonYesButtonText");
        }

        public static string GetCommonNoButtonText()
        {
            return EmbeddedTextDM.GetEmbeddedText("DialogDM.GetCommonNoButtonText");
        }

        public static string GetCommonCustomButtonText()
        {
            return EmbeddedTextDM.GetEmbeddedText("DialogDM.GetCommonCustomButtonText");
        }

        public static string GetCommonWhiteCustomButtonText()
        {
            return EmbeddedTextDM.GetEmbeddedText("DialogDM.GetCommonWhiteCustomButtonText");
        }
    }
}
