/*
 * Lip open states; Invalid takes 0, so default(LipState) is Invalid.
 */
namespace Penguin.View.Live2D
{
    public enum LipState
    {
        Invalid,
        Close,
        HalfOpen,
        FullOpen,
    }
}
