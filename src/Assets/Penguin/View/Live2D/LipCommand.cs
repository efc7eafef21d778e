/*
 * Lip movement commands; Invalid takes 0, so an unset value reads as Invalid.
 */
namespace Penguin.View.Live2D
{
    public enum LipCommand
    {
        Invalid,
        ToClose,
        ToHalf,
        ToFull,
    }
}
