/*
 * Turns a script line into a text command that shows a speaker label and text in the message
 * window, and can also carry either a voice name or a character id plus motion id.
 * ValidateParmeters reads the parameter count to tell the forms apart, storing the voice name in
 * sound or the parsed id in characterId. Execute resolves localized strings, sets wait states on
 * the status manager, stops any current voice, then starts the voice or character motion before
 * passing the text to the UI manager.
 */
using System;
using Penguin.DM;

namespace Penguin.View.Story
{
    public class AdvCommandText : Jigbox.NovelKit.AdvCommandText, Jigbox.NovelKit.IAdvCommandGraphicResource, Jigbox.NovelKit.IAdvCommandResource
    {
        /// <summary>
        /// Combined with the first delimiter character and the motion id in GraphicResource.
        /// </summary>
        public static readonly string ResourcePrefix = "Motion";

        /// <summary>
        /// Parsed from Param[2] during validation when the line has the motion form, and used in
        /// Execute to look up the character object.
        /// </summary>
        private int characterId;

        public AdvCommandText( Jigbox.NovelKit.AdvCommandBase command )
            : base ( command )
        {
            Param = command.Param;
            IsValidParameterCount();
        }

        public virtual string GraphicResource
        {
            get
            {
                // Only the motion form has a graphic; for "label text 12 m01" this returns
                // "Motion", the delimiter's first character, then "m01".
                if ( Param.Length == MotionParameterCount )
                {
                    return ResourcePrefix + Jigbox.NovelKit.AdvScriptParams.Delimiter [ 0 ] + Param [ 3 ];
                }
                return string.Empty;
            }
        }

        protected override int MaxParameterCount
        {
            // A trailing continual marker adds one parameter, so the motion form is 4 parameters,
            // or 5 with the marker.
            get { return isContinual ? 5 : 4; }
        }

        private int VoxParameterCount
        {
            get { return isContinual ? 4 : 3; }
        }

        private int MotionParameterCount
        {
            get { return isContinual ? 5 : 4; }
        }

        public override bool Execute( Jigbox.NovelKit.AdvMainEngine engine )
        {
            string label = engine.Localizer.Resolve( Label );
            string text = engine.Localizer.Resolve( Text );
            AdvPenguinSoundManager soundManager = ( AdvPenguinSoundManager )engine.SoundManager;
            var statusManager = ( AdvScenarioStatusManager )engine.StatusManager;

            //クリック待ちにしてから、クリックがすればここには入らず、直接実行される想定だが、確実に反映させるためにUpdate前にコールしておく
            if ( !isContinual )
            {
                statusManager.State.Wait( Jigbox.NovelKit.AdvPlayStateManager.PlayState.WaitClick, false );
            }

            // The window is reopened for each line unless the user has hidden it.
            if ( !( ( AdvUIManager )engine.UIManager ).IsUserHide )
            {
                engine.UIManager.ShowWindow();
            }
            // Voice form, e.g. "label text v001" (3 parameters); the name came from Param[2]
            // during validation.
            if ( Param.Length == VoxParameterCount )
            {
                soundManager.StopVoice();

                //auto中はwaitVoiceEndWhenAutoがtrueの時のみスキップしたい場合にwaitする
                if ( !statusManager.Mode.IsAuto || ( statusManager.Mode.IsAuto && engine.Settings.EngineSetting.WaitVoiceEndWhenAuto ) )
                {
                    statusManager.State.Wait( Jigbox.NovelKit.AdvPlayStateManager.PlayState.WaitSound, engine.UIManager.IsSingleTextMode );
                }

                // OnEndSound is passed as the end callback, so the status manager is told when
                // this voice finishes.
                soundManager.Post( sound, statusManager.State.OnEndSound, null );
            }

            if ( Param.Length == MotionParameterCount )
            {
                // Casts to the Live2D object type, so the character id must refer to one.
                var model = ( AdvObjectLive2D )engine.ObjectManager.GetById( Jigbox.NovelKit.AdvObjectBase.ObjectType.Character, characterId );

                soundManager.StopVoice();

                var soundCueInfo = Penguin.DM.SoundDM.GetSoundCueInfoFromVoiceMotionId( Param [3] );
                model.MotionChange( engine, Param [3], false );

                // sound is rebuilt from the voice-motion prefix and motion id, so the repeat-voice
                // info below names the motion's voice.
                sound = string.Format( "{0}{1}", AdvPenguinSoundManager.VoiceMotionPrefix, Param [3] );

                // Without cue info for the motion, no sound wait is set and the text does not wait
                // for a voice.
                if ( soundCueInfo != null )
                {
                    //auto中はwaitVoiceEndWhenAutoがtrueの時のみスキップしたい場合にwaitする
                    if ( !statusManager.Mode.IsAuto || ( statusManager.Mode.IsAuto && engine.Settings.EngineSetting.WaitVoiceEndWhenAuto ) )
                    {
                        statusManager.State.Wait( Jigbox.NovelKit.AdvPlayStateManager.PlayState.WaitSound, engine.UIManager.IsSingleTextMode );
                    }
                }

                if ( soundCueInfo != null )
                {
                    // No sound is posted here; only an end callback is attached to the cue name.
                    soundManager.AddEndCallback( soundCueInfo.CueName, statusManager.State.OnEndSound );
                }
            }

            // The sound name reaches the window only when repeat voice is enabled; otherwise it is
            // null.
            engine.UIManager.SetText( new Jigbox.NovelKit.AdvWindowTextController.TextInfo( label, text,
                SingletonMonoBehaviour<AdvPenguinSoundManager>.Instance.EnableRepeatVoice ? sound : null ) );
            // Returns the continual flag; non-continual lines return false after setting the click
            // wait above.
            return isContinual;
        }

        protected override void ValidateParmeters()
        {
            Type = CommandType.Text;

            // This must run first, because the parameter-count properties below change with
            // isContinual.
            if ( Param [ Param.Length - 1 ] == ContinualCommandParameter )
            {
                isContinual = true;
            }

            if ( Param.Length == VoxParameterCount )
            {
                sound = Param [ 2 ];
            }

            // E.g. "label text abc m01" fails to parse "abc", so the command becomes an error,
            // which the parser then discards.
            if ( Param.Length == MaxParameterCount )
            {
                if ( !int.TryParse( Param [ 2 ], out characterId ) )
                {
                    Type = Jigbox.NovelKit.AdvCommandBase.CommandType.ErrorCommand;
                    PeLogger.Error(
                        "AdvCommandText:Textコマンドの第１引数にcharacter IDが設定されていません \n label text [ch_id] [motion_id]" );
                }
            }
        }
    }
}
