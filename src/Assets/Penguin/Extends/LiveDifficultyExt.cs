/*
 * Maps each live difficulty to the outline color style used for its text.
 */
using Penguin.DM.Dbapi;

namespace Penguin.Extends
{
    static class LiveDifficultyExt
    {
        public static TextStyle.OutlineColorType ColorType( this LiveDifficulty difficulty )
        {
            switch( difficulty ) {
            case LiveDifficulty.Easy:
                return TextStyle.OutlineColorType.RGB62BE42;
            case LiveDifficulty.Hard:
                return TextStyle.OutlineColorType.RGBFA4164;
            case LiveDifficulty.Pro:
                return TextStyle.OutlineColorType.RGBA342F6;
            // Any difficulty other than Easy, Hard and Pro, including any other enum value, falls
            // through to this color.
            default:
                return TextStyle.OutlineColorType.RGBD4A105;
            }
        }
    }
}
