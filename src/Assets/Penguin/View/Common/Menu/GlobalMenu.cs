/*
 * Drives the navigation buttons: each button loads its scene through Transition and then notifies
 * the observer with KeepAliveCheckAntiAddiction. UpdateButtonUI marks the button for the active
 * scene as selected, shows badge texts on the others and moves the highlight effect. It runs at
 * Awake and again whenever ViewObserver delivers ObserveType.GlobalMenu. Badges are instantiated
 * under each button's Badge child before the first update, because UpdateButtonSelect writes into
 * that child.
 */
namespace Penguin.View.Common.Menu
{
    using System;
    using System.Collections.Generic;
    using Jackpot;
    using Jigbox;
    using Jigbox.Components;
    using Jigbox.Delegatable;
    using Penguin.DM;
    using Penguin.Extends;
    using UnityEngine;
    using UnityEngine.SceneManagement;

    public class GlobalMenu : ViewBase, IObservable
    {
        [SerializeField]
        private SimpleButton homeButton;

        [SerializeField]
        private SimpleButton storyButton;

        [SerializeField]
        private SimpleButton liveButton;

        [SerializeField]
        private SimpleButton gachaButton;

        [SerializeField]
        private SimpleButton cardButton;

        [SerializeField]
        private SimpleButton idolButton;

        [SerializeField]
        private SimpleButton settingsButton;

        [SerializeField]
        private Transform effect;

        [SerializeField]
        private GameObject badgePrefab;

        private Dictionary<int, IScheduler> badgeRotationSchedules;

        /// <summary>
        /// Filled in OnAwake before registering with ViewObserver. The bool? argument reaches
        /// UpdateButtonUI but is not used there.
        /// </summary>
        public Dictionary<ObserveType, Action<bool?>> OnNotified
        {
            get;
            private set;
        }

        /// <summary>
        /// Selection is decided by scene name, and several scenes share a button. Story and
        /// StorySelect light the story button; LivePrepare, LiveResult and LiveEvent light the live
        /// button; Settings and Album light the settings button. Badge getters receive the selected
        /// flag; home, idol and settings get no badge texts.
        /// </summary>
        public void UpdateButtonUI(bool? increased = default(bool?))
        {
            string name = SceneManager.GetActiveScene().name;
            bool flag = name == SceneInfo.Home.Name;
            this.UpdateButtonSelect(homeButton, flag);
            bool flag2 = name == SceneInfo.Story.Name || name == SceneInfo.StorySelect.Name;
            this.UpdateButtonSelect(storyButton, flag2, GlobalMenuDM.GetStoryBadge(flag2));
            bool flag3 = name == SceneInfo.Card.Name;
            this.UpdateButtonSelect(cardButton, flag3, GlobalMenuDM.GetUnitBadge(flag3));
            bool flag4 = name == SceneInfo.Idol.Name;
            this.UpdateButtonSelect(idolButton, flag4);
            bool flag5 = name == SceneInfo.Gacha.Name;
            this.UpdateButtonSelect(gachaButton, flag5, GlobalMenuDM.GetGachaBadge(flag5));
            bool flag6 = name == SceneInfo.LivePrepare.Name || name == SceneInfo.LiveResult.Name || name == SceneInfo.LiveEvent.Name;
            this.UpdateButtonSelect(liveButton, flag6, GlobalMenuDM.GetLiveBadge(flag6));
            bool flag7 = name == SceneInfo.Settings.Name || name == SceneInfo.Album.Name;
            this.UpdateButtonSelect(settingsButton, flag7);
        }

        protected override void OnAwake()
        {
            badgeRotationSchedules = new Dictionary<int, IScheduler>();
            // Order matters: badges must exist before UpdateButtonUI fills their text, and
            // OnNotified must be filled before Register hands this view to the observer.
            this.AddButtonEvent();
            this.GenerateBadgeAll();
            this.UpdateButtonUI();
            this.OnNotified = new Dictionary<ObserveType, Action<bool?>>();
            this.OnNotified.Add(ObserveType.GlobalMenu, UpdateButtonUI);
            SingletonMonoBehaviour<ViewObserver>.Instance.Register(this);
        }

        /// <summary>
        /// Unregisters so this finished view gets no more notifications, and finishes any
        /// schedulers held in the badge rotation dictionary.
        /// </summary>
        protected override void OnFinish()
        {
            SingletonMonoBehaviour<ViewObserver>.Instance.UnRegister(this);
            foreach (KeyValuePair<int, IScheduler> item in badgeRotationSchedules)
            {
                item.Value.Finish();
            }
        }

        /// <summary>
        /// Every button goes through OnClickGlobalMenu; the gacha button loads SceneInfo.Gacha,
        /// whose scene name is GachaTicket.
        /// </summary>
        private void AddButtonEvent()
        {
            homeButton.AddEvent(InputEventType.OnClick, delegate
            {
                OnClickGlobalMenu(delegate
                {
                    Transition.LoadSceneRemoveStack(SceneInfo.Home);
                });
            });
            storyButton.AddEvent(InputEventType.OnClick, delegate
            {
                OnClickGlobalMenu(delegate
                {
                    Transition.LoadSceneRemoveStack(SceneInfo.StorySelect);
                });
            });
            liveButton.AddEvent(InputEventType.OnClick, delegate
            {
                OnClickGlobalMenu(delegate
                {
                    Transition.LoadSceneRemoveStack(SceneInfo.LivePrepare);
                });
            });
            gachaButton.AddEvent(InputEventType.OnClick, delegate
            {
                OnClickGlobalMenu(delegate
                {
                    Transition.LoadSceneRemoveStack(SceneInfo.Gacha);
                });
            });
            cardButton.AddEvent(InputEventType.OnClick, delegate
            {
                OnClickGlobalMenu(delegate
                {
                    Transition.LoadSceneRemoveStack(SceneInfo.Card);
                });
            });
            idolButton.AddEvent(InputEventType.OnClick, delegate
            {
                OnClickGlobalMenu(delegate
                {
                    Transition.LoadSceneRemoveStack(SceneInfo.Idol);
                });
            });
            settingsButton.AddEvent(InputEventType.OnClick, delegate
            {
                OnClickGlobalMenu(delegate
                {
                    Transition.LoadSceneRemoveStack(SceneInfo.Settings);
                });
            });
        }

        /// <summary>
        /// A selected button stays clickable only inside a non-default sub-scene. The flag stays
        /// true when there is no entry point, controller, active sub-scene or matching
        /// SubSceneInfo, which makes a selected button unclickable. So on a non-default sub-scene
        /// of Home, tapping Home still loads Home.
        /// </summary>
        private void UpdateButtonSelect(SimpleButton button, bool isSelect, string[] badgeTexts = null)
        {
            bool flag = true;
            EntryPointBase currentEntryPoint = ViewUtility.GetCurrentEntryPoint();
            if (currentEntryPoint != null && currentEntryPoint.SubSceneController != null && currentEntryPoint.SubSceneController.GetActiveSubScene() != null)
            {
                SubSceneInfo subSceneInfo = SubSceneInfo.GetSubSceneInfo(currentEntryPoint.SubSceneController.GetActiveSubScene().name);
                if (subSceneInfo != null)
                {
                    flag = subSceneInfo.IsDefault;
                }
            }
            button.Clickable = (!isSelect || !flag);
            // The Default and Selected children always show opposite states.
            button.transform.Find("Default").gameObject.SetActive(!isSelect);
            button.transform.Find("Selected").gameObject.SetActive(isSelect);
            Transform transform = button.transform.Find("Badge");
            // Badge text is set only on unselected buttons outside the tutorial that have texts.
            // The TextSwapper on the badge's first child cycles them at the configured interval.
            if (transform != null && !isSelect && !TutorialMainPlayDM.IsTutorial() && badgeTexts != null)
            {
                transform.GetChild(0).GetComponent<TextSwapper>().AnimationInterval=DM.Dbapi.Constant.GlobalMenuBadgeRotationInterval;
                transform.GetChild(0).GetComponent<TextSwapper>().SetText(badgeTexts);
            }
            // During the tutorial every button moves the effect, so after UpdateButtonUI it ends
            // under the settings button, the last one updated. Outside the tutorial it follows the
            // selected button.
            if (isSelect || TutorialMainPlayDM.IsTutorial())
            {
                effect.SetParent(button.transform, false);
                effect.localPosition = Vector3.zero;
            }
        }

        private void OnClickGlobalMenu(Action callback)
        {
            callback();
            SingletonMonoBehaviour<ViewObserver>.Instance.Notify(ObserveType.KeepAliveCheckAntiAddiction);
        }

        private void GenerateBadgeAll()
        {
            this.GenerateBadge(homeButton.transform);
            this.GenerateBadge(storyButton.transform);
            this.GenerateBadge(liveButton.transform);
            this.GenerateBadge(gachaButton.transform);
            this.GenerateBadge(cardButton.transform);
            this.GenerateBadge(idolButton.transform);
            this.GenerateBadge(settingsButton.transform);
        }

        /// <summary>
        /// Instantiated into the Badge child without keeping world position, so it takes that
        /// child's local layout. UpdateButtonSelect later reads it back as the child's first child.
        /// </summary>
        private void GenerateBadge(Transform button)
        {
            UnityEngine.Object.Instantiate<GameObject>(badgePrefab, button.Find("Badge"), false);
        }
    }
}
