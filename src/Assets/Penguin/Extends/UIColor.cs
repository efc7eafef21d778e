/*
 * Maps named UI color types to Unity Color values. GetColor switches on a ColorType and hands an
 * eight-digit RRGGBBAA hex string to ToColor. ToColor splits it into four two-digit parts, and
 * ColorFromRGBA parses them and scales each from 0–255 to 0–1. GetAdditiveColor builds on
 * GetColor, folding the alpha into the RGB channels for drawing in additive mode. Any integer cast
 * to ColorType that matches no member comes back as white.
 */
using System.Text.RegularExpressions;
using UnityEngine;

namespace Penguin.Extends
{
    /// <summary>
    /// UIで利用されるColor用クラス
    /// </summary>
    public class UIColor
    {
        /// <summary>
        /// カラーの種類
        /// </summary>
        public enum ColorType
        {
            /// <summary>
            /// 基本色（青）
            /// </summary>
            BaseBlue = 0,

            /// <summary>
            /// UTAPRIブルー
            /// </summary>
            UtapriBlue = 1,

            /// <summary>
            /// Pink
            /// </summary>
            PosiPink = 1000,

            /// <summary>
            /// Blue
            /// </summary>
            NegaBlue = 1001,

            /// <summary>
            /// 基本色（灰）
            /// </summary>
            TableGray = 4000,

            /// <summary>
            /// 操作不可
            /// </summary>
            DisableGray = 4001,

            /// <summary>
            /// Cu
            /// </summary>
            Dance = 5001,

            /// <summary>
            /// Co
            /// </summary>
            Vocal = 5002,

            /// <summary>
            /// Pa
            /// </summary>
            Act = 5003,

            /// <summary>
            /// 詩———織部オトヤ
            /// </summary>
            OtoyaBase = 10001,

            /// <summary>
            /// アンラッキーポエマー苑山正登
            /// </summary>
            MasatoBase = 10002,

            /// <summary>
            /// ★5N 七瀬渚
            /// </summary>
            NatsukiBase = 10003,

            /// <summary>
            /// 虚を穿つ―――常盤ティア
            /// </summary>
            TokiyaBase = 10004,

            /// <summary>
            /// タチアナ・レーベデワ
            /// </summary>
            RenBase = 10005,

            /// <summary>
            /// イノセンス♡紀野翔
            /// </summary>
            SyoBase = 10006,

            /// <summary>
            /// ★5N 黄瀬セシル
            /// </summary>
            CecilBase = 10007,

            /// <summary>
            /// ★5N 春日礼二
            /// </summary>
            ReijiBase = 10008,

            /// <summary>
            /// ★5N 桐生乱丸
            /// </summary>
            RanmaruBase = 10009,

            /// <summary>
            /// ★5N 藍葉 創
            /// </summary>
            AiBase = 100010,

            /// <summary>
            /// ★5N カムイ・フォン・ドヴィネット
            /// </summary>
            CamusBase = 10011,

            /// <summary>
            /// 白を透明
            /// </summary>
            /// <summary>
            /// 既定の文字色 (基本色)
            /// </summary>
            DEFAULT = 20001,

            /// <summary>
            /// 値が変わる所の文字色 (暗い赤)
            /// </summary>
            E_DARK_RED = 20002,

            /// <summary>
            /// Set to int.MaxValue; GetColor maps it to a white whose alpha digits are 00, so the
            /// result is fully transparent.
            /// </summary>
            Clear = 0x7fffffff,
        }
    }

    /// <summary>
    /// Extension methods on UIColor.ColorType; being internal, they can be called as
    /// colorType.GetColor() only inside this assembly.
    /// </summary>
    internal static class UIColorTypeExt
    {
        /// <summary>
        /// UIColor.ColorTypeからColor値を取得する
        /// </summary>
        public static Color GetColor(this UIColor.ColorType colorType)
        {
            // Every named ColorType has a case here, and its hex string is parsed again on each
            // call. A new enum member needs its own case or it falls to the default.
            switch (colorType)
            {
                // DEFAULT and BaseBlue use the same hex string, so both give the same color.
                case UIColor.ColorType.DEFAULT:
                    return ToColor("006699FF");
                case UIColor.ColorType.E_DARK_RED:
                    return ToColor("B22222FF");
                case UIColor.ColorType.Clear:
                    return ToColor("FFFFFF00");
                case UIColor.ColorType.BaseBlue:
                    return ToColor("006699FF");
                case UIColor.ColorType.UtapriBlue:
                    return ToColor("5ACCCCFF");
                case UIColor.ColorType.PosiPink:
                    return ToColor("F36A9DFF");
                case UIColor.ColorType.NegaBlue:
                    return ToColor("34AFD3FF");
                case UIColor.ColorType.TableGray:
                    return ToColor("F2F2F2FF");
                case UIColor.ColorType.DisableGray:
                    return ToColor("0000004D");
                case UIColor.ColorType.Dance:
                    return ToColor("F57C9DFF");
                case UIColor.ColorType.Vocal:
                    return ToColor("4BEBD3FF");
                case UIColor.ColorType.Act:
                    return ToColor("FFB22BFF");

                //☆キャラクターカラー
                case UIColor.ColorType.OtoyaBase:  //168. 詩———織部オトヤ
                    return ToColor("ff3c48FF");
                case UIColor.ColorType.MasatoBase: //33. アンラッキーポエマー苑山正登
                    return ToColor("4d76f2FF");
                case UIColor.ColorType.NatsukiBase: //87☆5N 七瀬渚
                    return ToColor("ffca2cFF");
                case UIColor.ColorType.TokiyaBase: //.169 虚を穿つ―――常盤ティア
                    return ToColor("9247d8FF");
                case UIColor.ColorType.RenBase: //179 タチアナ・レーベデワ
                    return ToColor("ff8027FF");
                case UIColor.ColorType.SyoBase: //249 イノセンス♡紀野翔
                    return ToColor("ff7cc2FF");
                case UIColor.ColorType.CecilBase: //323 ☆5N 黄瀬セシル
                    return ToColor("a4e263FF");
                case UIColor.ColorType.ReijiBase: //331 ☆5N 春日礼二
                    return ToColor("4ac668FF");
                case UIColor.ColorType.RanmaruBase: //426☆5N 桐生乱丸
                    return ToColor("cb2f5fFF");
                case UIColor.ColorType.AiBase: //1059☆5N 藍葉 創
                    return ToColor("c5a0e5FF");
                case UIColor.ColorType.CamusBase: //1060☆5N カムイ・フォン・ドヴィネット
                    return ToColor("90e0fbFF");
                // Reached only by integer values cast to ColorType that match no member; it
                // returns opaque white rather than throwing.
                default:
                    return Color.white;
            }
        }

        /// <summary>
        /// AddドローモードON時に純色に使用する。
        /// 黒以外の色を加算モードで描画しても色は変わることはなく、明るくなるだけなので、
        /// 半透明状態でAlpha値を1.0で描画した場合に、ブレンドして描画される色をAdd用に計算する
        /// ように色を返します。
        /// </summary>
        /// <param name="colorType">
        /// 元の色
        /// </param>
        /// <returns>
        /// AddドローモードON時の純色に変換されたColor。
        /// </returns>
        public static Color GetAdditiveColor(
             this UIColor.ColorType colorType)
        {
            Color ret = GetColor(colorType);

            // Each channel becomes the color blended at its alpha over white: a*c + (1 - a)*1 = 1
            // - (1 - c)*a. Example: red 0 at alpha 0.3 gives 1 - 1*0.3 = 0.7. An alpha of 1 leaves
            // the channel unchanged.
            ret.r = 1.0f - (1.0f - ret.r) * ret.a;
            ret.g = 1.0f - (1.0f - ret.g) * ret.a;
            ret.b = 1.0f - (1.0f - ret.b) * ret.a;
            // Alpha is forced to 1 only after the three channels have used the old alpha. Moving
            // this line above them would make every channel keep its original value.
            ret.a = 1.0f;

            return ret;
        }

        private static Color ToColor(string type)
        {
            // Any string that is not exactly eight characters, such as a six-digit RGB without
            // alpha, yields white instead of being parsed.
            if (type.Length != 8)
            {
                return Color.white;
            }

            // Fixed two-character slices in RRGGBBAA order; for example, "FF8000FF" gives r "FF",
            // g "80", b "00" and a "FF".
            string r = type.Substring(0, 2);
            string g = type.Substring(2, 2);
            string b = type.Substring(4, 2);
            string a = type.Substring(6, 2);

            return ColorFromRGBA(r, g, b, a);
        }

        /// <summary>
        /// R,G,B,のString値からColorを生成する
        /// </summary>
        /// <param name="r">Red 16進数表記のString</param>
        /// <param name="g">Green 16進数表記のString</param>
        /// <param name="b">Blue 16進数表記のString</param>
        /// <param name="a">Alpha 16進数表記のString</param>
        /// <returns></returns>
        private static Color ColorFromRGBA(string r, string g, string b, string a = "FF")
        {
            // Checks that the joined parts form exactly eight hex digits before they are converted
            // below.
            PeLogger.Assert(Regex.IsMatch(r + g + b + a, "^[0-9a-fA-F]{8}$"), "Invalid RGB input");

            // Each part is parsed as base 16, so two digits give 0–255; for example, "80" is 128.
            // Convert.ToInt32 throws FormatException on a part that is not hex.
            int rr = System.Convert.ToInt32(r, 16);
            int gg = System.Convert.ToInt32(g, 16);
            int bb = System.Convert.ToInt32(b, 16);
            int aa = System.Convert.ToInt32(a, 16);

            // Dividing by 255 maps 0–255 into Unity's 0–1 range: 255 gives 1.0 and 128 gives about
            // 0.502.
            return new Color(rr / 255.0f, gg / 255.0f, bb / 255.0f, aa / 255.0f);
        }
    }

}
