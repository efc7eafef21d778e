/*
 * Drives a scenario object through an Animator inside an effect prefab. LoadResource instantiates
 * the prefab asynchronously as a child of this object and keeps its Animator. Show activates the
 * object and sets the "on" trigger one frame later, and Hide sets "off" but leaves the object
 * active. Material always returns null and ignores assignment.
 */
using System;
using System.IO;
using Jackpot;
using Jigbox.NovelKit;
using Penguin.DM.Dbapi;
using UnityEngine;
using Constant = Penguin.DM.Dbapi.Constant;

namespace Penguin.View.Story
{
    public class AdvObjectAnimator : AdvObjectBase
    {
        private Animator animator;

        public AdvObjectAnimator()
        {
        }

        public override Material Material
        {
            get { return null; }
            set { }
        }

        public override void Show()
        {
            gameObject.SetActive( true );
            // The trigger is set one frame after activation rather than in the same frame.
            Scheduler.DelayFrame( () => { animator.SetTrigger( "on" ); } );
        }

        public override void Hide()
        {
            // Relies on LoadResource having finished, since animator is only assigned in its
            // callback.
            animator.SetTrigger( "off" );
        }

        public override void Init( int id, AdvObjectBase.ObjectType type, AdvObjectSetting.ObjectSetting setting )
        {
            base.Init( id, type, setting );
            base.gameObject.SetActive( false );
        }

        public override void LoadResource( Jigbox.NovelKit.IAdvResourceLoader loader, string resourcePath )
        {
            ( ( AdvPenguinResourceLoader )loader ).InScenarioLoadAsync<GameObject>( Path.Combine( Constant.NovelKitEffectPathPrefix, resourcePath ),
                prefab =>
                {
                    // Each call adds another child instance, and animator then points to the
                    // newest one.
                    GameObject daterer = ( GameObject )UnityEngine.Object.Instantiate( prefab );
                    daterer.transform.SetParent( transform, false );

                    animator = daterer.GetComponent<Animator>();
                } );
        }
    }
}
