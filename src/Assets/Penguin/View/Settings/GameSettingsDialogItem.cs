/*
 * A settings dialog that edits a working copy of the game settings (three volumes and story
 * auto-play), lets the player hear volume changes at once through the Sound singleton, and saves
 * them only when Apply is pressed. Setup copies the stored settings, then the OnStart coroutine
 * sets up the three gauges from that copy a frame later. Apply saves the copy and rescales the
 * volumes. Closing reloads the stored values so unapplied volume changes are undone. Reset saves
 * the defaults at once, and other buttons return to the title scene or start a full download.
 */
using Jackpot;
using Jigbox;
using Jigbox.Components;
using Jigbox.Delegatable;
using Penguin.DM;
using Penguin.DM.Dbapi;
using Penguin.DM.Mutable;
using Penguin.Extends;
using Penguin.View.Common.Dialog;
using Penguin.View.Title;
using System;
using System.Collections;
using UnityEngine;
using SelmeVelDM = Penguin.DM.SelmeVelDM;

namespace Penguin.View.Settings
{
  public class GameSettingsDialogItem : CommonDialogItemBase
  {
    [SerializeField]
    private SettingGaugeController bgmVolumeController;
    [SerializeField]
    private SettingGaugeController effectVolumeController;
    [SerializeField]
    private SettingGaugeController voiceVolumeController;
    [SerializeField]
    private ToggleSwitch storyAutoToggle;
    [SerializeField]
    private ToggleSwitch downloadToggle;
    [SerializeField]
    private SimpleButton titleButton;
    [SerializeField]
    private SimpleButton recoveryButton;
    [SerializeField]
    private SimpleButton downloadButton;
    [SerializeField]
    private SimpleButton applyButton;
    /// <summary>
    /// Working copy made in Setup and edited by the toggle and gauge handlers; only
    /// OnApplyButtonClicked writes it back to GameSettingsDM.
    /// </summary>
    private GameSettings gameSettings;

    public override CommonDialog.DialogAttribute Attribute
    {
      get
      {
        return CommonDialog.DialogAttribute.CloseButton | CommonDialog.DialogAttribute.HorizonLarge;
      }
    }

    public override string Title
    {
      get
      {
        return SettingsDM.GetGameSettingstitle();
      }
    }

    public override void Setup(IMemory parameter)
    {
      // OnStartAfterSetup reads this copy, so Setup must have run before that coroutine resumes.
      this.gameSettings = new GameSettings(GameSettingsDM.GetGameSettings());
      this.storyAutoToggle.IsOn = this.gameSettings.EnableStoryAutoPlay;
      // The callback reads IsOn after the change, so the copy follows whatever state the toggle
      // ends in.
      this.storyAutoToggle.OnValueChangedDelegates.Add(new DelegatableObject.Callback(this.OnValueChangedStoryAutoToggle));
    }

    public override void OnCloseButton()
    {
      base.OnCloseButton();
      // Reads the stored settings, not the working copy, so levels heard while dragging but never
      // applied are rolled back; stored values run from 0 to VolumeRange and are scaled to a 0 to
      // 1 fraction, for example 50 with a range of 100 gives 0.5.
      GameSettingsDM.IGameSettings gameSettings = GameSettingsDM.GetGameSettings();
      SingletonMonoBehaviour<Sound>.Instance.SetVolume(SoundCategory.Music, (float) gameSettings.BgmVolume / (float) GameSettingsDM.VolumeRange);
      SingletonMonoBehaviour<Sound>.Instance.SetVolume(SoundCategory.Se, (float) gameSettings.SEVolume / (float) GameSettingsDM.VolumeRange);
      SingletonMonoBehaviour<Sound>.Instance.SetVolume(SoundCategory.Vox, (float) gameSettings.VoxVolume / (float) GameSettingsDM.VolumeRange);
    }

    protected override void OnAwake()
    {
      this.titleButton.AddEvent(InputEventType.OnClick, new DelegatableObject.Callback(this.OnTitleButtonClicked));
      this.recoveryButton.AddEvent(InputEventType.OnClick, new DelegatableObject.Callback(this.OnRecoveryButtonClicked));
      this.applyButton.AddEvent(InputEventType.OnClick, new DelegatableObject.Callback(this.OnApplyButtonClicked));
      this.downloadButton.AddEvent(InputEventType.OnClick, new DelegatableObject.Callback(this.OnDownloadButtonClicked));
    }

    protected override void OnStart()
    {
      this.StartCoroutine(this.OnStartAfterSetup());
    }

    private IEnumerator OnStartAfterSetup()
    {
      // The gauges are set up only after the end of the first frame, not directly in OnStart.
      yield return (object) new WaitForEndOfFrame();
      // Each gauge spans 0 to VolumeRange and starts at the working-copy value; BGM gets no
      // release callback, while SE and voice play a sample sound on release so the new level can
      // be heard.
      this.bgmVolumeController.Setup(GameSettingsDM.VolumeRange, 0, this.gameSettings.BgmVolume, new Action<int>(this.OnBgmValueChanged), null);
      this.effectVolumeController.Setup(GameSettingsDM.VolumeRange, 0, this.gameSettings.SEVolume, new Action<int>(this.OnEffectValueChanged), new Action(this.OnEffectValueReleased));
      this.voiceVolumeController.Setup(GameSettingsDM.VolumeRange, 0, this.gameSettings.VoxVolume, new Action<int>(this.OnVoiceValueChanged), new Action(this.OnVoiceValueReleased));
    }

    private void OnValueChangedStoryAutoToggle()
    {
      this.gameSettings.EnableStoryAutoPlay = this.storyAutoToggle.IsOn;
      SingletonMonoBehaviour<Sound>.Instance.Play(SoundDM.GetCueInfo(SoundEvent.SettingGameSettingOnoff));
    }

    private void SetupValueSlider(Slider slider, LocalizedText label, int defaultValue, int range)
    {
      // Shows the raw value as text while the slider holds the fraction of range, clamped to 0..1:
      // 30 of 100 gives 0.3, and 150 of 100 gives 1.
      label.text = ((object) defaultValue).ToString();
      slider.Steps = 10;
      slider.Value = Mathf.Clamp01((float) defaultValue / (float) range);
    }

    private void OnBgmValueChanged(int v)
    {
      // The value goes into the working copy and straight to Sound, so the level is heard before
      // Apply is pressed.
      this.gameSettings.BgmVolume = v;
      SingletonMonoBehaviour<Sound>.Instance.SetVolume(SoundCategory.Music, v);
    }

    private void OnEffectValueChanged(int v)
    {
      this.gameSettings.SEVolume = v;
      SingletonMonoBehaviour<Sound>.Instance.SetVolume(SoundCategory.Se, v);
    }

    private void OnEffectValueReleased()
    {
      SingletonMonoBehaviour<Sound>.Instance.Play(SoundDM.GetCueInfo(SoundEvent.CommonDecisionStart));
    }

    private void OnVoiceValueChanged(int v)
    {
      this.gameSettings.VoxVolume = v;
      SingletonMonoBehaviour<Sound>.Instance.SetVolume(SoundCategory.Vox, v);
    }

    private void OnVoiceValueReleased()
    {
      SingletonMonoBehaviour<Sound>.Instance.Play(GameSettingsDM.GetFavoriteIdolVoice());
    }

    private void OnTitleButtonClicked()
    {
      MessageDialog.Open(SettingsDM.GetGameSettingsGoTitleSceneTitle(), SettingsDM.GetGameSettingsGoTitleSceneMessage(), CommonDialog.DialogAttribute.YesButton | CommonDialog.DialogAttribute.NoButton, (Action<CommonDialog.ButtonType, IMemory>) ((buttonType, memory) =>
      {
        // Any answer other than Yes leaves the dialog open and changes nothing.
        if (buttonType != CommonDialog.ButtonType.Yes)
          return;
        // Clears the tutorial just-finished flag, closes every dialog, then moves back to the
        // title scene.
        Tutorial.TutorialManager.DisableJustFinished();
        Base.CloseAll();
        Transition.BackToTitle(false);
      }));
    }

    private void OnRecoveryButtonClicked()
    {
      MessageDialog.Open(SettingsDM.GeGameSettingsResetTitle(), SettingsDM.GeGameSettingsResetMessage(), CommonDialog.DialogAttribute.YesButton | CommonDialog.DialogAttribute.NoButton, (Action<CommonDialog.ButtonType, IMemory>) ((buttonType, memory) =>
      {
        if (buttonType != CommonDialog.ButtonType.Yes)
          return;
        // Unlike other edits, the defaults are saved at once; the gauges are then rebuilt from
        // them and the volumes set to match before all dialogs close.
        GameSettingsDM.IGameSettings settings = GameSettingsDM.GetDefaultGameSettings();
        GameSettingsDM.UpdateGameSettings(settings);
        this.bgmVolumeController.Setup(GameSettingsDM.VolumeRange, 0, settings.BgmVolume, new Action<int>(this.OnBgmValueChanged), null);
        this.effectVolumeController.Setup(GameSettingsDM.VolumeRange, 0, settings.SEVolume, new Action<int>(this.OnEffectValueChanged), new Action(this.OnEffectValueReleased));
        this.voiceVolumeController.Setup(GameSettingsDM.VolumeRange, 0, settings.VoxVolume, new Action<int>(this.OnVoiceValueChanged), new Action(this.OnVoiceValueReleased));
        SingletonMonoBehaviour<Sound>.Instance.SetVolume(SoundCategory.Music, (float) settings.BgmVolume / (float) GameSettingsDM.VolumeRange);
        SingletonMonoBehaviour<Sound>.Instance.SetVolume(SoundCategory.Se, (float) settings.SEVolume / (float) GameSettingsDM.VolumeRange);
        SingletonMonoBehaviour<Sound>.Instance.SetVolume(SoundCategory.Vox, (float) settings.VoxVolume / (float) GameSettingsDM.VolumeRange);
        Base.CloseAll();
      }));
    }

    private void OnApplyButtonClicked()
    {
      // Saves the copy, applies each volume as a fraction of VolumeRange, then closes every
      // dialog.
      GameSettingsDM.UpdateGameSettings((GameSettingsDM.IGameSettings) this.gameSettings);
      SingletonMonoBehaviour<Sound>.Instance.SetVolume(SoundCategory.Music, (float) this.gameSettings.BgmVolume / (float) GameSettingsDM.VolumeRange);
      SingletonMonoBehaviour<Sound>.Instance.SetVolume(SoundCategory.Se, (float) this.gameSettings.SEVolume / (float) GameSettingsDM.VolumeRange);
      SingletonMonoBehaviour<Sound>.Instance.SetVolume(SoundCategory.Vox, (float) this.gameSettings.VoxVolume / (float) GameSettingsDM.VolumeRange);
      Base.CloseAll();
    }

    private void OnDownloadButtonClicked()
    {
      // Every dialog closes before the download starts; the callback given to StartFullDownload
      // opens a Yes-only message and ignores which button was pressed.
      Base.CloseAll();
      CheckLightOrHeavyDownload.Instance.StartFullDownload((Action) (() => MessageDialog.Open(SelmeVelDM.EmbeddedTextDM.GetEmbeddedText("Download_Continue_Title"), SelmeVelDM.EmbeddedTextDM.GetEmbeddedText("TitleDM.GetDownloadResultMessage"), CommonDialog.DialogAttribute.YesButton, (Action<CommonDialog.ButtonType, IMemory>) ((t, p) => { }))));
    }

    private void OnClickDownloadToggle()
    {
    }
  }
}
