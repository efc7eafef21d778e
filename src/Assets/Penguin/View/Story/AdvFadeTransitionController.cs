/*
 * Runs a mask-shaped screen transition on a FadeImage. The mask texture loads asynchronously and
 * the material synchronously, both from fixed folder prefixes. FadeOut activates the object and
 * calls Fade(true), while FadeIn calls Fade(false) and deactivates the object in the completion
 * callback. Both skip the fade when no mask texture is set, but a missing material is only logged.
 */
using System.IO;
using Penguin.DM.Dbapi;
using Penguin.View.Common.Effect;
using UnityEngine;

namespace Penguin.View.Story
{
    public class AdvFadeTransitionController : Jigbox.NovelKit.AdvFadeTransitionController
    {
        public AdvFadeTransitionController()
        {
        }

        public void LoadMaskResource( AdvPenguinResourceLoader loader, string resourcePath )
        {
            // An empty path changes nothing, so the previously loaded mask stays in use.
            if ( string.IsNullOrEmpty( resourcePath ) )
            {
                return;
            }
            loader.InScenarioLoadAsync<Texture>( Path.Combine( Constant.NovelKitMaskPathPrefix, resourcePath ),
                texture => { ( image as FadeImage ).MaskTexture = texture; } );
        }

        public void LoadMaterialResource( AdvPenguinResourceLoader loader, string resourcePath )
        {
            if ( string.IsNullOrEmpty( resourcePath ) )
            {
                return;
            }
            var material = loader.Load<Material>( Path.Combine( Constant.NovelKitMaterialPathPrefix, resourcePath ) );
            image.material = material;
        }

        public override void FadeOut( float time )
        {
            var fadeImage = image as FadeImage;
            if ( fadeImage.MaskTexture == null )
            {
                PeLogger.Error( "maskが設定されていません" );
                return;
            }
            // Unlike the mask check, this does not return, so the fade still runs without a
            // material.
            if ( fadeImage.material == null )
            {
                PeLogger.Error( "materialが設定されていません" );
            }
            // The object is activated before fading so the transition is visible.
            gameObject.SetActive( true );
            fadeImage.Fade( true, time );
        }

        public override void FadeIn( float time )
        {
            var fadeImage = image as FadeImage;
            if ( fadeImage.MaskTexture == null )
            {
                PeLogger.Error( "maskが設定されていません" );
                return;
            }
            if ( fadeImage.material == null )
            {
                PeLogger.Error( "materialが設定されていません" );
            }
            // The object is deactivated only after the fade completes.
            fadeImage.Fade( false, time, () => gameObject.SetActive( false ) );
        }
    }
}
