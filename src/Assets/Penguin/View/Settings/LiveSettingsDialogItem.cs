/*
 * Edits a working copy of the live settings in a dialog. Volume gauges, the tap sound and note
 * design selectors, the effect toggles and the per-difficulty note speed gauges all write into one
 * LiveSettings object. That object is stored through LiveSettingsDM.UpdateLiveSettings when the
 * user confirms, applies or resets. Setup reads the stored settings and the two timing-dialog
 * callbacks, and remembers the current Music, Se and Vox volumes so that OnClose can put them back
 * after the volume previews. OnAwake wires the buttons, while OnStart defers the remaining control
 * setup to a coroutine. The timing button hands the same LiveSettings instance to
 * LiveSettingsTimingDialogItem, which writes its chosen note timing into it.
 */
using System;
using System.Collections;
using Jackpot;
using Jigbox.Components;
using Jigbox.Delegatable;
using Penguin.DM;
using Penguin.DM.Dbapi;
using Penguin.DM.Mutable;
using Penguin.Extends;
using Penguin.View.Common.Dialog;
using UnityEngine;
using UnityEngine.UI;

namespace Penguin.View.Settings
{
    public class LiveSettingsDialogItem : CommonDialogItemBase
    {
        [SerializeField]
        private SettingGaugeController easySpeedController;

        [SerializeField]
        private SettingGaugeController normalSpeedController;

        [SerializeField]
        private SettingGaugeController hardSpeedController;

        [SerializeField]
        private SettingGaugeController expertSpeedController;

        [SerializeField]
        private SimpleButton speedRecoverButton;

        [SerializeField]
        private SettingGaugeController liveVolumeController;

        [SerializeField]
        private SettingGaugeController effectVolumeController;

        [SerializeField]
        private SettingGaugeController tapVolumeController;

        [SerializeField]
        private SettingGaugeController voiceVolumeController;

        [SerializeField]
        private LocalizedText tapSeName;

        [SerializeField]
        private SimpleButton tapSePrebButton;

        [SerializeField]
        private SimpleButton tapSeNextButton;

        [SerializeField]
        private ToggleSwitch cutinToggle;

        [SerializeField]
        private ToggleSwitch effectToggle;

        [SerializeField]
        private Image[] noteDesignImage;

        [SerializeField]
        private SimpleButton noteDesignPrebButton;

        [SerializeField]
        private SimpleButton noteDesignNextButton;

        [SerializeField]
        private SimpleButton timingButton;

        [SerializeField]
        private SimpleButton recoveryButton;

        [SerializeField]
        private SimpleButton applyButton;

        /// <summary>
        /// Working copy that every handler mutates. OnYes, the apply button and both reset
        /// confirmations store it. The full reset replaces it with a new object built from the
        /// defaults.
        /// </summary>
        private LiveSettings liveSettings;

        /// <summary>
        /// Music, Se and Vox volumes as they were before any preview, captured in Setup and
        /// restored in OnClose.
        /// </summary>
        private float defaultMusicVolume;

        private float defaultSeVolume;

        private float defaultVoxVolume;

        /// <summary>
        /// Callbacks taken from the Setup parameter. The open callback runs before the timing
        /// dialog opens, and the close callback runs when that dialog closes.
        /// </summary>
        private Action onOpenTimingDialog;

        private Action onCloseTimingDialog;

        /// <summary>
        /// CreateParameter stores the callbacks under these keys, and Setup reads them back under
        /// the same keys.
        /// </summary>
        public static readonly string OnOpenTimingDialogCallbackKey = "LiveSettingsOnOpenTimingDialogCallbackKey";

        public static readonly string OnCloseTimingDialogCallbackKey = "LiveSettingsOnCloseTimingDialogCallbackKey";

        public override Penguin.View.Common.Dialog.CommonDialog.DialogAttribute Attribute
        {
            get
            {
                return Penguin.View.Common.Dialog.CommonDialog.DialogAttribute.CloseButton | Penguin.View.Common.Dialog.CommonDialog.DialogAttribute.HorizonLarge;
            }
        }

        public override string Title
        {
            get
            {
                return SettingsDM.GetSettignsLiveTitle();
            }
        }

        /// <summary>
        /// Packs the two callbacks into the Memory that Setup later reads. Both are only ever
        /// invoked through NullSafeInvoke.
        /// </summary>
        public static IMemory CreateParameter(Action onOpenTimingDialog, Action onCloseTimingDialog)
        {
            Memory memory = new Memory();
            memory.Set(OnOpenTimingDialogCallbackKey, onOpenTimingDialog);
            memory.Set(OnCloseTimingDialogCallbackKey, onCloseTimingDialog);
            return memory;
        }

        public override void Setup(IMemory parameter)
        {
            // Edits go to this object and reach LiveSettingsDM only when UpdateLiveSettings is
            // called with it.
            liveSettings = new LiveSettings(Penguin.DM.LiveSettingsDM.GetLiveSettings());
            onOpenTimingDialog = parameter.Get<Action>(OnOpenTimingDialogCallbackKey);
            onCloseTimingDialog = parameter.Get<Action>(OnCloseTimingDialogCallbackKey);
            // These are read before any volume is changed below, so OnClose restores the
            // pre-dialog levels.
            defaultMusicVolume = SingletonMonoBehaviour<global::Penguin.Sound>.Instance.GetVolume(SoundCategory.Music);
            defaultSeVolume = SingletonMonoBehaviour<global::Penguin.Sound>.Instance.GetVolume(SoundCategory.Se);
            defaultVoxVolume = SingletonMonoBehaviour<global::Penguin.Sound>.Instance.GetVolume(SoundCategory.Vox);
            // The stored volume is an integer step out of VolumeRange, and the quotient is the
            // level passed to SetVolume. For example, MusicVolume 30 with a VolumeRange of 60
            // gives 0.5. The float casts avoid integer division, which would give 0 here.
            float v = (float)liveSettings.MusicVolume / (float)Penguin.DM.LiveSettingsDM.VolumeRange;
            SingletonMonoBehaviour<global::Penguin.Sound>.Instance.SetVolume(SoundCategory.Music, v);
            // Each volume gauge spans VolumeRange steps starting at 0. The music gauge gets no
            // release callback, so releasing it plays no sample. OnStartAfterSetup repeats these
            // four calls.
            liveVolumeController.Setup(Penguin.DM.LiveSettingsDM.VolumeRange, 0, liveSettings.MusicVolume, OnLiveValueChanged, null);
            effectVolumeController.Setup(Penguin.DM.LiveSettingsDM.VolumeRange, 0, liveSettings.SeVolume, OnEffectValueChanged, OnEffectValueReleased);
            tapVolumeController.Setup(Penguin.DM.LiveSettingsDM.VolumeRange, 0, liveSettings.TapSeVolume, OnTapValueChanged, OnTapValueReleased);
            voiceVolumeController.Setup(Penguin.DM.LiveSettingsDM.VolumeRange, 0, liveSettings.VoxVolume, OnVoiceValueChanged, OnVoiceValueReleased);
        }

        public override void OnClose()
        {
            // Restores the Music, Se and Vox levels captured in Setup. The LiveTapSe and LiveVox
            // levels set by the tap and voice gauges are left as they are.
            SingletonMonoBehaviour<global::Penguin.Sound>.Instance.SetVolume(SoundCategory.Music, defaultMusicVolume);
            SingletonMonoBehaviour<global::Penguin.Sound>.Instance.SetVolume(SoundCategory.Se, defaultSeVolume);
            SingletonMonoBehaviour<global::Penguin.Sound>.Instance.SetVolume(SoundCategory.Vox, defaultVoxVolume);
        }

        public override void OnYes()
        {
            base.OnYes();
            // The working copy is stored after the base confirmation handling has run.
            Penguin.DM.LiveSettingsDM.UpdateLiveSettings(liveSettings);
        }

        protected override void OnAwake()
        {
            // The previous and next buttons step by -1 or +1, and the click methods wrap the
            // result around.
            tapSePrebButton.AddEvent(InputEventType.OnClick, delegate
            {
                OnClickTapSeButton(-1);
            });
            tapSeNextButton.AddEvent(InputEventType.OnClick, delegate
            {
                OnClickTapSeButton(1);
            });
            noteDesignPrebButton.AddEvent(InputEventType.OnClick, delegate
            {
                OnClickNoteDesignButton(-1);
            });
            noteDesignNextButton.AddEvent(InputEventType.OnClick, delegate
            {
                OnClickNoteDesignButton(1);
            });
            // Opens the timing dialog and passes it this same liveSettings object, so a timing it
            // confirms lands in the working copy. The open callback runs first, and the close
            // callback is handed to the timing dialog to run when it closes.
            timingButton.AddEvent(InputEventType.OnClick, delegate
            {
                onOpenTimingDialog.NullSafeInvoke();
                IMemory parameter = LiveSettingsTimingDialogItem.CreateParameter(liveSettings, delegate
                {
                    onCloseTimingDialog.NullSafeInvoke();
                });
                CommonDialog.Open(AssetPath.LiveSettingsTimingDialogItemPath, parameter);
            });
            speedRecoverButton.AddEvent(InputEventType.OnClick, delegate
            {
                // Speed-only reset, confirmed by Yes. It copies the four default accelerations
                // into the working copy, then stores the whole object, so any other unsaved edits
                // are stored too. The dialog stays open, and only the speed gauges are refreshed.
                MessageDialog.Open(SettingsDM.GetSettignsLiveResetTitle(), SettingsDM.GetSettignsLiveResetMessage(), CommonDialog.DialogAttribute.YesButton | CommonDialog.DialogAttribute.NoButton, delegate(CommonDialog.ButtonType buttonType, IMemory memory)
                {
                    if (buttonType == CommonDialog.ButtonType.Yes)
                    {
                        // This local shadows the field, so the working copy is reached as
                        // this.liveSettings below.
                        LiveSettings liveSettings = new LiveSettings(Penguin.DM.LiveSettingsDM.GetDefaultLiveSettings());
                        this.liveSettings.EasyNoteAcceleration = liveSettings.EasyNoteAcceleration;
                        this.liveSettings.NormalNoteAcceleration = liveSettings.NormalNoteAcceleration;
                        this.liveSettings.HardNoteAcceleration = liveSettings.HardNoteAcceleration;
                        this.liveSettings.ProNoteAcceleration = liveSettings.ProNoteAcceleration;
                        Penguin.DM.LiveSettingsDM.UpdateLiveSettings(this.liveSettings);
                        UpdateNoteSpeed();
                    }
                });
            });
            recoveryButton.AddEvent(InputEventType.OnClick, delegate
            {
                // Full reset, confirmed by Yes. It replaces the working copy with the defaults,
                // stores it, pushes the values into the volume gauges, speed gauges and toggles,
                // and then closes every dialog.
                MessageDialog.Open(SettingsDM.GetSettignsLiveSpeedResetTitle(), SettingsDM.GetSettignsLiveSpeedResetMessage(), CommonDialog.DialogAttribute.YesButton | CommonDialog.DialogAttribute.NoButton, delegate(CommonDialog.ButtonType buttonType, IMemory memory)
                {
                    if (buttonType == CommonDialog.ButtonType.Yes)
                    {
                        liveSettings = new LiveSettings(Penguin.DM.LiveSettingsDM.GetDefaultLiveSettings());
                        Penguin.DM.LiveSettingsDM.UpdateLiveSettings(liveSettings);
                        liveVolumeController.SetValue(liveSettings.MusicVolume);
                        effectVolumeController.SetValue(liveSettings.SeVolume);
                        tapVolumeController.SetValue(liveSettings.TapSeVolume);
                        voiceVolumeController.SetValue(liveSettings.VoxVolume);
                        UpdateNoteSpeed();
                        SetupEffect();
                        Base.CloseAll();
                    }
                });
            });
            applyButton.AddEvent(InputEventType.OnClick, delegate
            {
                // Stores the current edits and closes every open dialog.
                Penguin.DM.LiveSettingsDM.UpdateLiveSettings(liveSettings);
                Base.CloseAll();
            });
        }

        protected override void OnStart()
        {
            StartCoroutine(OnStartAfterSetup());
        }

        private IEnumerator OnStartAfterSetup()
        {
            // Waits for the end of the current frame before configuring the controls. The volume
            // gauges are then set up a second time with the same arguments as in Setup.
            yield return new WaitForEndOfFrame();
            liveVolumeController.Setup(Penguin.DM.LiveSettingsDM.VolumeRange, 0, liveSettings.MusicVolume, OnLiveValueChanged, null);
            effectVolumeController.Setup(Penguin.DM.LiveSettingsDM.VolumeRange, 0, liveSettings.SeVolume, OnEffectValueChanged, OnEffectValueReleased);
            tapVolumeController.Setup(Penguin.DM.LiveSettingsDM.VolumeRange, 0, liveSettings.TapSeVolume, OnTapValueChanged, OnTapValueReleased);
            voiceVolumeController.Setup(Penguin.DM.LiveSettingsDM.VolumeRange, 0, liveSettings.VoxVolume, OnVoiceValueChanged, OnVoiceValueReleased);
            // The tap sound name, the toggles and the note controls are only initialised here, not
            // in Setup.
            UpdateTapSe();
            SetupEffect();
            SetupNote();
        }

        private void SetupEffect()
        {
            // Each call appends the handlers to OnValueChangedDelegates. This method runs from
            // OnStartAfterSetup and again from the full reset.
            cutinToggle.IsOn = liveSettings.ShowCutin;
            cutinToggle.OnValueChangedDelegates.Add(OnValueChangedCutinToggle);
            effectToggle.IsOn = liveSettings.ShowEffect;
            effectToggle.OnValueChangedDelegates.Add(OnValueChangedEffectToggle);
        }

        private void SetupNote()
        {
            UpdateNoteDesign();
            // Speed gauges take a step count and a start value. For example, accelerations from 1
            // to 10 give a count of 9 starting at 1.
            int hardnessRange = Penguin.DM.LiveSettingsDM.NoteAccelerationMaxRange - Penguin.DM.LiveSettingsDM.NoteAccelerationMinRange;
            int startValue = Penguin.DM.LiveSettingsDM.NoteAccelerationMinRange;
            easySpeedController.Setup(hardnessRange, startValue, liveSettings.EasyNoteAcceleration, OnEasySppedChanged, null);
            normalSpeedController.Setup(hardnessRange, startValue, liveSettings.NormalNoteAcceleration, OnNormalSppedChanged, null);
            hardSpeedController.Setup(hardnessRange, startValue, liveSettings.HardNoteAcceleration, OnHardSppedChanged, null);
            expertSpeedController.Setup(hardnessRange, startValue, liveSettings.ProNoteAcceleration, OnExpertSppedChanged, null);
            UpdateNoteSpeed();
        }

        private void OnClickTapSeButton(int diff)
        {
            // Adding Count before the modulo keeps the index non-negative when stepping back from
            // 0. With 4 tap sounds, (0 + 4 - 1) % 4 = 3 and (3 + 4 + 1) % 4 = 0. An empty
            // TapSeTypeList makes the modulo throw DivideByZeroException.
            liveSettings.TapSeType = (liveSettings.TapSeType + Penguin.DM.LiveSettingsDM.TapSeTypeList.Count + diff) % Penguin.DM.LiveSettingsDM.TapSeTypeList.Count;
            // Plays the newly selected sound as a preview.
            SingletonMonoBehaviour<global::Penguin.Sound>.Instance.Play(Penguin.DM.LiveSettingsDM.TapSeTypeList[liveSettings.TapSeType].CueInfo);
            UpdateTapSe();
        }

        private void UpdateTapSe()
        {
            tapSeName.text = Penguin.DM.LiveSettingsDM.TapSeTypeList[liveSettings.TapSeType].Name;
        }

        private void OnClickNoteDesignButton(int diff)
        {
            // Uses the same wrap-around as the tap sound, over the number of NoteDesignType names.
            liveSettings.NoteDesignType = (liveSettings.NoteDesignType + Enum.GetNames(typeof(NoteDesignType)).Length + diff) % Enum.GetNames(typeof(NoteDesignType)).Length;
            UpdateNoteDesign();
        }

        /// <summary>
        /// Images are hidden and shown by setting their scale to zero or one rather than by
        /// deactivating them. Types 1 and 2 show the matching image, and any other value shows
        /// image 0.
        /// </summary>
        private void UpdateNoteDesign()
        {
            HideNoteDesignImage();
            switch (liveSettings.NoteDesignType)
            {
                case 1:
                    noteDesignImage[1].transform.localScale = Vector3.one;
                    break;
                case 2:
                    noteDesignImage[2].transform.localScale = Vector3.one;
                    break;
                default:
                    noteDesignImage[0].transform.localScale = Vector3.one;
                    break;
            }
        }

        /// <summary>
        /// Pushes the four accelerations from the working copy into the speed gauges. This runs
        /// after the initial setup and after either reset.
        /// </summary>
        private void UpdateNoteSpeed()
        {
            int easyNoteAcceleration = liveSettings.EasyNoteAcceleration;
            easySpeedController.SetValue(easyNoteAcceleration);
            int normalNoteAcceleration = liveSettings.NormalNoteAcceleration;
            normalSpeedController.SetValue(normalNoteAcceleration);
            int hardNoteAcceleration = liveSettings.HardNoteAcceleration;
            hardSpeedController.SetValue(hardNoteAcceleration);
            int proNoteAcceleration = liveSettings.ProNoteAcceleration;
            expertSpeedController.SetValue(proNoteAcceleration);
        }

        /// <summary>
        /// The volume handlers store the gauge value and apply it to the matching Sound category at
        /// once, as a preview.
        /// </summary>
        private void OnLiveValueChanged(int v)
        {
            liveSettings.MusicVolume = v;
            SingletonMonoBehaviour<global::Penguin.Sound>.Instance.SetVolume(SoundCategory.Music, v);
        }

        private void OnEffectValueChanged(int v)
        {
            liveSettings.SeVolume = v;
            SingletonMonoBehaviour<global::Penguin.Sound>.Instance.SetVolume(SoundCategory.Se, v);
        }

        /// <summary>
        /// The release handlers play a sample once the gauge is let go, so the new level can be
        /// heard.
        /// </summary>
        private void OnEffectValueReleased()
        {
            SingletonMonoBehaviour<global::Penguin.Sound>.Instance.Play(Penguin.DM.LiveSettingsDM.GetSampleSoundEffect());
        }

        private void OnTapValueChanged(int v)
        {
            liveSettings.TapSeVolume = v;
            SingletonMonoBehaviour<global::Penguin.Sound>.Instance.SetVolume(SoundCategory.LiveTapSe, v);
        }

        private void OnTapValueReleased()
        {
            SingletonMonoBehaviour<global::Penguin.Sound>.Instance.Play(Penguin.DM.LiveSettingsDM.GetSampleTapEffect());
        }

        private void OnVoiceValueChanged(int v)
        {
            liveSettings.VoxVolume = v;
            SingletonMonoBehaviour<global::Penguin.Sound>.Instance.SetVolume(SoundCategory.LiveVox, v);
        }

        private void OnVoiceValueReleased()
        {
            SingletonMonoBehaviour<global::Penguin.Sound>.Instance.Play(Penguin.DM.LiveSettingsDM.GetFavoriteIdolComboVoice());
        }

        /// <summary>
        /// Maps a 0..1 position onto a timing centred on zero, then rounds it. With
        /// NoteTimingMaxRange - NoteTimingMinRange = 20, v = 0.75 gives 15 - 10 = 5, and v = 0
        /// gives -10.
        /// </summary>
        private void OnNoteTimingValueChanged(float v)
        {
            int num = Penguin.DM.LiveSettingsDM.NoteTimingMaxRange - Penguin.DM.LiveSettingsDM.NoteTimingMinRange;
            v = v * (float)num - (float)num * 0.5f;
            liveSettings.NoteTiming = Mathf.RoundToInt(v);
        }

        /// <summary>
        /// The speed handlers only change the working copy; nothing is played or stored here.
        /// </summary>
        private void OnEasySppedChanged(int v)
        {
            liveSettings.EasyNoteAcceleration = v;
        }

        private void OnNormalSppedChanged(int v)
        {
            liveSettings.NormalNoteAcceleration = v;
        }

        private void OnHardSppedChanged(int v)
        {
            liveSettings.HardNoteAcceleration = v;
        }

        private void OnExpertSppedChanged(int v)
        {
            liveSettings.ProNoteAcceleration = v;
        }

        private void HideNoteDesignImage()
        {
            for (int i = 0; i < noteDesignImage.Length; i++)
            {
                noteDesignImage[i].transform.localScale = Vector3.zero;
            }
        }

        /// <summary>
        /// Copies the toggle's new state into the working copy and plays the on/off sound.
        /// </summary>
        private void OnValueChangedCutinToggle()
        {
            liveSettings.ShowCutin = cutinToggle.IsOn;
            SingletonMonoBehaviour<global::Penguin.Sound>.Instance.Play(SoundDM.GetCueInfo(SoundEvent.SettingLiveSettingOnoff));
        }

        private void OnValueChangedEffectToggle()
        {
            liveSettings.ShowEffect = effectToggle.IsOn;
            SingletonMonoBehaviour<global::Penguin.Sound>.Instance.Play(SoundDM.GetCueInfo(SoundEvent.SettingLiveSettingOnoff));
        }
    }
}
