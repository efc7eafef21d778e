/*
 * Represents scenario images (sprite, background, CG, emotion and other) whose sprite is loaded
 * asynchronously from a folder chosen by the object's type. Init stores the id, type and show
 * transition time, then leaves the object inactive. A loaded sprite resizes the object, and a CG
 * is also scaled to the screen's aspect ratio. Mask loading and mask fades work through the image
 * cast to FadeImage.
 */
using System;
using System.IO;
using Jigbox.NovelKit;
using Penguin.DM.Dbapi;
using Penguin.View.Common.Effect;
using UnityEngine;
using UnityEngine.UI;
using Constant = Penguin.DM.Dbapi.Constant;

namespace Penguin.View.Story
{
    public class AdvObject2D : Jigbox.NovelKit.AdvObject2D
    {
        public AdvObject2D()
        {
        }

        public override void Init( int id, AdvObjectBase.ObjectType type, AdvObjectSetting.ObjectSetting setting )
        {
            Id = id;
            Type = type;
            ShowTransitionTime = setting.ShowTransitionTime;

            base.gameObject.SetActive( false );
        }

        public override void LoadResource( Jigbox.NovelKit.IAdvResourceLoader loader, string resourcePath )
        {
            // Holds the folder prefix placed before resourcePath; an unknown type logs an error
            // and loads from resourcePath alone.
            string suffix = string.Empty;

            switch ( Type )
            {
                case ObjectType.Sprite:
                    suffix = Constant.NovelKitSpritePathPrefix;
                    break;

                case ObjectType.Bg:
                    suffix = Constant.NovelKitBgPathPrefix;
                    break;

                case ObjectType.Cg:
                    suffix = Constant.NovelKitCgPathPrefix;
                    break;

                case ObjectType.Emotional:
                    suffix = Constant.NovelKitEmotionalPathPrefix;
                    break;

                case ObjectType.Other:
                    suffix = Constant.NovelKitOtherPathPrefix;
                    break;

                default:
                    PeLogger.Error( string.Format( "オブジェクトの指定がおかしいです\n{0}", Type ) );
                    suffix = string.Empty;
                    break;
            }

            ( ( AdvPenguinResourceLoader )loader ).InScenarioLoadAsync<Sprite>( Path.Combine( suffix, resourcePath ), s =>
            {
                // A failed load leaves the current sprite and size unchanged.
                if ( s == null )
                {
                    return;
                }
                img.sprite = s;
                // Runs before CgResize, which reads the newly assigned sprite's rect.
                ResizeToResource();

                if ( Type == ObjectType.Cg )
                {
                    CgResize();
                }
            } );
        }

        public void LoadMaskResource( Jigbox.NovelKit.IAdvResourceLoader loader, string resourcePath )
        {
            ( ( AdvPenguinResourceLoader )loader ).InScenarioLoadAsync<Texture>( Path.Combine( Constant.NovelKitMaskPathPrefix, resourcePath ), texture =>
            {
                if ( texture == null )
                {
                    return;
                }
                ( ( FadeImage )img ).MaskTexture = texture;
            } );
        }

        public void MaskFade( bool isIn, float time )
        {
            ( ( FadeImage )img ).Fade( isIn, time );
        }

        /// <summary>
        /// Blends the width ratio (standardVertical) and the height ratio (standardHorizontal)
        /// against 1136x640 by screen aspect. A 1136x800 CG gets 1.0 and 0.8, and aspectRate is
        /// 16/9 - 4/3 ≈ 0.444. A 16:9 screen gives t=0 and scale 1.0, while a 4:3 screen gives t=1
        /// and scale 0.8. Mathf.Lerp clamps t, so wider or narrower screens use the end values.
        /// </summary>
        private void CgResize()
        {
            var standardSize = new Vector2( 1136, 640 );
            var standardVertical = standardSize.x/img.sprite.rect.width;
            var standardHorizontal = standardSize.y/img.sprite.rect.height;
            var minAspect = 16.0f/9.0f;
            var maxAspect = 4.0f/3.0f;
            var aspectRate = minAspect - maxAspect;
            var aspect = minAspect - ( ( float )Screen.width/Screen.height );
            var t = aspect/aspectRate;

            img.rectTransform.localScale = Vector2.one*Mathf.Lerp( standardVertical, standardHorizontal, t );
        }
    }
}
