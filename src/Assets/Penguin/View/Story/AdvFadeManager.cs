/*
 * Adds a third fade target, a mask transition controller, to the base fade manager. Front and Back
 * fades go to the base BeginFade, and Mask fades send colour and direction to the controller. The
 * mask texture and material are loaded through this class before a mask fade.
 */
using Jigbox.NovelKit;
using Penguin.View.Common.Effect;
using UnityEngine;

namespace Penguin.View.Story
{
    public class AdvFadeManager : Jigbox.NovelKit.AdvFadeManager
    {
        /// <summary>
        /// Serialized, so it is assigned in the Unity inspector rather than in code.
        /// </summary>
        [ SerializeField ]
        protected AdvFadeTransitionController mask;

        public AdvFadeManager()
        {
        }

        public enum FadePosition
        {
            Front,

            Back,

            Mask
        }

        public void LoadMaskResource( AdvPenguinResourceLoader loader, string resource )
        {
            mask.LoadMaskResource( loader, resource );
        }

        public void LoadMaterialResource( AdvPenguinResourceLoader loader, string resource )
        {
            mask.LoadMaterialResource( loader, resource );
        }

        public void BeginFade( float time, Color color, bool isFadeIn, FadePosition fadePosition )
        {
            if ( fadePosition == FadePosition.Mask )
            {
                mask.SetColor( color );
                if ( isFadeIn )
                {
                    mask.FadeIn( time );
                }
                else
                {
                    mask.FadeOut( time );
                }
            }
            else
            {
                // Front maps to true and Back to false in the base call's front flag.
                base.BeginFade( time, color, isFadeIn, fadePosition == FadePosition.Front );
            }
        }
    }
}
