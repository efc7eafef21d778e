/*
 * Maps width/height to a rate: 0 at 16:9, 1 at 4:3, unclamped outside; 14×9 gives 0.5.
 */
namespace Penguin.DM.SelmeVelDM
{
    public static class AspectDM
    {
        public static float CalculateFreeAspectRatio(float width, float height)
        {
            var smallerRatio = 16f / 9f;
            var diff = 4f / 3f - smallerRatio;
            var x = width / height - smallerRatio;
            var rate = x / diff; // 0 ~ 1
            return rate;
        }
    }
}
