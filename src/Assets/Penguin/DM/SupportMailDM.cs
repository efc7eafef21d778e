/*
 * Builds mailto URIs for support contact. Five public methods each read an address, subject, body
 * template and date format from EmbeddedTextDM and pass them to GetMailURI. GetMailURI fills the
 * template with the local time, the user name and id, and device, build and storage details, then
 * percent-encodes the subject and body. The nested UserInfo supplies the user fields and
 * substitutes embedded placeholder text when no user is known.
 */
using System.Text;
using SelmeVel;
using Penguin.DM.SelmeVelDM;

namespace Penguin.DM
{
    public static class SupportMailDM
    {
        /// <summary>
        /// bodyTemplate receives eight positional arguments: {0} the local time in dateFormat with
        /// the timezone in parentheses, {1} user name, {2} user id, {3} OS, {4} device, {5} build
        /// id, {6} timezone and {7} storage. A template may use any subset, but an index above {7}
        /// makes string.Format throw FormatException.
        /// </summary>
        public static string GetMailURI
        (string address, string subject, string bodyTemplate, string dateFormat)
        {
            var sb = new StringBuilder();
            sb.Append("mailto:");
            // The address is appended as is, without escaping, so it must already be valid in a
            // mailto URI.
            sb.Append(address);
            sb.Append("?subject=");
            // EscapeDataString percent-encodes spaces, '&', '?' and non-ASCII text so the subject
            // and body cannot break the query string.
            sb.Append(System.Uri.EscapeDataString(subject));
            sb.Append("&body=");
            // The arguments are evaluated on each call, so the time, device and user values are
            // current when the URI is built.
            sb.Append(System.Uri.EscapeDataString(string.Format(bodyTemplate,
                                                                string.Format("{0}({1})", System.DateTime.Now.ToString(dateFormat), DeviceInfo.Timezone),
                                                                UserInfo.Name,
                                                                UserInfo.UserId,
                                                                DeviceInfo.OS,
                                                                DeviceInfo.Device,
                                                                ServerConfig.BuildId,
                                                                DeviceInfo.Timezone,
                                                                string.Format("{0:#,0}KB", DeviceInfo.Storage)
                                                               )));
            return sb.ToString();
        }

        /// <summary>
        /// Every contact kind follows the same four-part lookup and differs only in its
        /// embedded-text keys, so adding a kind means adding four keys and four getters.
        /// </summary>
        public static string GetGameContactMailURI()
        {
            var address = GetGameContactAddress();
            var subject = GetGameContactSubect();
            var body = GetGameContactBody();
            var format = GetGameContactDateFormat();

            return GetMailURI(address, subject, body, format);
        }

        public static string GetPurchaseContactMailURI()
        {
            var address = GetPurchaseContactAddress();
            var subject = GetPurchaseContactSubect();
            var body = GetPurchaseContactBody();
            var format = GetPurchaseContactDateFormat();

            return GetMailURI(address, subject, body, format);
        }

        public static string GetMigrationContactMailURI()
        {
            var address = GetMigrationContactAddress();
            var subject = GetMigrationContactSubect();
            var body = GetMigrationContactBody();
            var format = GetMigrationContactDateFormat();

            return GetMailURI(address, subject, body, format);
        }

        public static string GetEtcContactMailURI()
        {
            var address = GetEtcContactAddress();
            var subject = GetEtcContactSubect();
            var body = GetEtcContactBody();
            var format = GetEtcContactDateFormat();

            return GetMailURI(address, subject, body, format);
        }

        public static string GetRequestMailURI()
        {
            var address = GetRequestAddress();
            var subject = GetRequestSubect();
            var body = GetRequestBody();
            var format = GetRequestDateFormat();

            // The request mail uses the same builder, so its body template receives the same eight
            // arguments.
            return GetMailURI(address, subject, body, format);
        }

        /// <summary>
        /// Each key is the class name and method name joined by a dot, and it must match the
        /// embedded text entry character for character, spelling included.
        /// </summary>
        private static string GetGameContactAddress()
        {
            return EmbeddedTextDM.GetEmbeddedText("SupportMailDM.GetGameContactAddress");
        }

        private static string GetGameContactSubect()
        {
            return EmbeddedTextDM.GetEmbeddedText("SupportMailDM.GetGameContactSubect");
        }

        private static string GetGameContactBody()
        {
            return EmbeddedTextDM.GetEmbeddedText("SupportMailDM.GetGameContactBody");
        }

        private static string GetGameContactDateFormat()
        {
            return EmbeddedTextDM.GetEmbeddedText("SupportMailDM.GetGameContactDateFormat");
        }

        private static string GetPurchaseContactAddress()
        {
            return EmbeddedTextDM.GetEmbeddedText("SupportMailDM.GetPurchaseContactAddress");
        }

        private static string GetPurchaseContactSubect()
        {
            return EmbeddedTextDM.GetEmbeddedText("SupportMailDM.GetPurchaseContactSubect");
        }

        private static string GetPurchaseContactBody()
        {
            return EmbeddedTextDM.GetEmbeddedText("SupportMailDM.GetPurchaseContactBody");
        }

        private static string GetPurchaseContactDateFormat()
        {
            return EmbeddedTextDM.GetEmbeddedText("SupportMailDM.GetPurchaseContactDateFormat");

        }

        private static string GetMigrationContactAddress()
        {
            return EmbeddedTextDM.GetEmbeddedText("SupportMailDM.GetMigrationContactAddress");
        }

        private static string GetMigrationContactSubect()
        {
            return EmbeddedTextDM.GetEmbeddedText("SupportMailDM.GetMigrationContactSubect");
        }

        private static string GetMigrationContactBody()
        {
            return EmbeddedTextDM.GetEmbeddedText("SupportMailDM.GetMigrationContactBody");
        }

        private static string GetMigrationContactDateFormat()
        {
            return EmbeddedTextDM.GetEmbeddedText("SupportMailDM.GetMigrationContactDateFormat");
        }

        private static string GetEtcContactAddress()
        {
            return EmbeddedTextDM.GetEmbeddedText("SupportMailDM.GetEtcContactAddress");
        }

        private static string GetEtcContactSubect()
        {
            return EmbeddedTextDM.GetEmbeddedText("SupportMailDM.GetEtcContactSubect");
        }

        private static string GetEtcContactBody()
        {
            return EmbeddedTextDM.GetEmbeddedText("SupportMailDM.GetEtcContactBody");
        }

        private static string GetEtcContactDateFormat()
        {
            return EmbeddedTextDM.GetEmbeddedText("SupportMailDM.GetEtcContactDateFormat");
        }

        private static string GetRequestAddress()
        {
            return EmbeddedTextDM.GetEmbeddedText("SupportMailDM.GetRequestAddress");
        }

        private static string GetRequestSubect()
        {
            return EmbeddedTextDM.GetEmbeddedText("SupportMailDM.GetRequestSubect");
        }

        private static string GetRequestBody()
        {
            return EmbeddedTextDM.GetEmbeddedText("SupportMailDM.GetRequestBody");
        }

        private static string GetRequestDateFormat()
        {
            return EmbeddedTextDM.GetEmbeddedText("SupportMailDM.GetRequestDateFormat");
        }

        /// <summary>
        /// Placeholder used in the body when no user name is available.
        /// </summary>
        private static string GetUnkownUserName()
        {
            return EmbeddedTextDM.GetEmbeddedText("SupportMailDM.GetUnkownUserName");
        }

        /// <summary>
        /// Placeholder used when UserKey has no id.
        /// </summary>
        private static string GetUnkownUserId()
        {
            return EmbeddedTextDM.GetEmbeddedText("SupportMailDM.GetUnkownUserId");
        }

        /// <summary>
        /// Supplies the user fields for the body and substitutes embedded placeholders, so a mail
        /// can still be built when there is no user state or id.
        /// </summary>
        private static class UserInfo
        {
            public static string Name
            {
                get
                {
                    // Falls back when State.Inst is null or the stored name is null or empty; the
                    // Inst check comes first, so the name is read only from a live state.
                    if (SelmeVel.State.Inst == null || string.IsNullOrEmpty(SelmeVel.State.Inst.UserModel.UserStatus.Name))
                    {
                        return GetUnkownUserName();
                    }
                    else
                    {
                        return SelmeVel.State.Inst.UserModel.UserStatus.Name;
                    }
                }
            }

            public static string UserId
            {
                get
                {
                    // GetID is read twice; the fallback applies when it returns no value, and
                    // otherwise the id's ToString is used.
                    if (!UserKey.GetID().HasValue)
                    {
                        return GetUnkownUserId();
                    }
                    else
                    {
                        return UserKey.GetID().Value.ToString();
                    }
                }
            }
        }
    }
}
