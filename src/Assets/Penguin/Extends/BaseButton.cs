/*
 * Base for project buttons built on BasicButton. It selects SimpleButtonTransition and ButtonSound
 * as the default transition and sound types, and during initialisation registers a click handler
 * that logs each click through Logger.AddUserClickEvent.
 */
using System;
using Jigbox.Components;
using Penguin.UserEvent;

namespace Penguin.Extends
{
    /// <summary>
    /// AndUI
    /// </summary>
    public abstract class BaseButton : BasicButton
    {
        protected BaseButton() {}

        public override Type DefaultTransitionClass
        {
            get
            {
                return typeof (SimpleButtonTransition);
            }
        }

        public override Type DefaultSoundClass
        {
            get
            {
                return typeof (ButtonSound);
            }
        }

        protected override void Init()
        {
            base.Init();

            this.AddEvent(InputEventType.OnClick, this.TrackClickHandler);
        }

        [AuthorizedAccess]
        protected void TrackClickHandler()
        {
            Logger.AddUserClickEvent(this);
        }
    }
}
