/*
 * Sanitizes a single typed character. Markup and quote characters, and any character outside a
 * fixed set of allowed code-point ranges, are replaced by '?', while allowed characters come back
 * unchanged. Input is judged one UTF-16 char at a time, so each half of a surrogate pair falls
 * outside every range and becomes '?'.
 */
using Penguin.DM.Dbapi;

namespace Penguin.DM.SelmeVelDM
{
    /// <summary>
    /// 禁止文字：使用が禁止されている文字かどうかチェックするクラス
    /// </summary>
    public static class StringValidateDM
    {
        const char SubstrituteChar = '?';

        /// <summary>
        /// 禁止文字かどうか判定し、置き換えた後の文字を返却する
        /// 禁止文字以外はそのまま返却
        /// </summary>
        public static char ValidateChar(char addedChar)
        {
            // The blocked check must come first because '<', '>', '&' and both quote characters
            // lie inside the half-width range, and they would otherwise be returned as they are.
            if (IsNgChar(addedChar)) {
                return SubstrituteChar;
            }
            if (IsHalfWidthChar(addedChar) ||
                IsFullWidthChar(addedChar))
            {
                return addedChar;
            }
            // Characters in neither range, such as tab or newline, are replaced.
            return SubstrituteChar;
        }

        private static bool IsNgChar(char addedChar)
        {
            return addedChar == '<' ||
                addedChar == '>' ||
                addedChar == '&' ||
                addedChar == '\"' ||
                addedChar == '\'';
        }

        private static bool IsHalfWidthChar(char addedChar)
        {
            return (0x0020 <= addedChar && addedChar <= 0x007e);
        }

        private static bool IsFullWidthChar(char addedChar)
        {
            // These are inclusive ranges on the UTF-16 code unit, and a character passes if it
            // lies in any one of them.
            return (0xa1 <= addedChar && addedChar <= 0x045B) ||
                (0x1EBC <= addedChar && addedChar <= 0x1EBD) ||
                (0x2002 <= addedChar && addedChar <= 0x2006) ||
                (0x2010 <= addedChar && addedChar <= 0x2026) ||
                (0x2030 <= addedChar && addedChar <= 0x2049) ||
                (0x2070 <= addedChar && addedChar <= 0x27A1) ||
                (0x2E83 <= addedChar && addedChar <= 0x30FE) ||
                (0x3220 <= addedChar && addedChar <= 0x4BE8) ||
                (0x4E00 <= addedChar && addedChar <= 0x9FA2) ||
                (0xF929 <= addedChar && addedChar <= 0xFA2D) ||
                (0xFB00 <= addedChar && addedChar <= 0xFB04) ||
                (0xFE30 <= addedChar && addedChar <= 0xFE44) ||
                (0xFF01 <= addedChar && addedChar <= 0xFF9F) ||
                (0xFFE0 <= addedChar && addedChar <= 0xFFE8);
        }
    }
}
