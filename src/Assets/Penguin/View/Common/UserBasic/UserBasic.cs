/*
 * Shows one user's profile summary from an IUserBasic: name, level, last login, leader skill,
 * leader card thumbnail with love icon, and a friend marker. OnAwake registers the button events
 * and creates the card thumbnail under its container, so Set must run after it. A click or long
 * press on the base button runs a handler set by the caller if there is one. Otherwise it opens a
 * full-screen user detail dialog for the user passed to Set. The unique button's visibility,
 * label, handler and clickability are all set together through SetUniqueButtonClick.
 */
using System;
using Penguin.DM;
using Penguin.Extends;
using Penguin.Loader;
using Penguin.View.Common.Card;
using CardThumbnail = Penguin.View.Common.Card.CardThumbnail;
using Penguin.View.Common.Dialog;
using Jigbox.Components;
using Jackpot;
using UnityEngine;
using UnityEngine.UI;

namespace Penguin.View.Common.UserBasic
{
    public class UserBasic : ViewBase
    {
        [SerializeField] private Transform thumbnailContainer;
        [SerializeField] private LocalizedText userLevel;
        [SerializeField] private LocalizedText userName;
        [SerializeField] private LocalizedText lastLogin;
        [SerializeField] private TextView leaderSkill;
        [SerializeField] private LoveIcon loveIcon;
        [SerializeField] private SimpleButton baseButton;
        [SerializeField] private SimpleButton uniqueButton;
        [SerializeField] private GameObject friendIcon;
        [SerializeField] private UserBasicUniqueButtonSprite uniqueButtonSprite;

        /// <summary>
        /// Created in OnAwake; Set applies the leader card to it, so it needs this instance to
        /// exist first.
        /// </summary>
        private CardThumbnail thumbnail;
        private Action onBaseClick;
        private Action onBaseLongPless;
        private Action onUniqueButtonClick;
        /// <summary>
        /// Kept so the default click and long-press handlers can open the detail dialog for this
        /// user's id.
        /// </summary>
        private IUserBasic userBasic;

        public void Set(IUserBasic userBasic)
        {
            this.userBasic = userBasic;
            SetUserName(userBasic.Name);
            SetUserLevel(userBasic.Level.ToString());
            SetLastLogin(userBasic.LastLogin);
            SetLeaderSkill(userBasic.LeaderSkill);
            // The love level is passed as text together with the leader's theme color.
            loveIcon.Setup(userBasic.LeaderLoveLevel.ToString(), userBasic.LeaderThemeColor);
            thumbnail.ApplyValueObject(CardThumbnailObject.Generate(userBasic.LeaderCardThumbnail, CardThumbnailPattern.Basic), false, false);
            friendIcon.SetActive(userBasic.IsFriend);
        }

        public void SetBaseClick(Action buttonEvent)
        {
            onBaseClick = buttonEvent;
        }

        public void SetBaseLongPless(Action buttonEvent)
        {
            onBaseLongPless = buttonEvent;
        }

        /// <summary>
        /// Each call replaces the handler, text and clickability. Calling with only showButton
        /// therefore sets the handler to null and passes null as the text.
        /// </summary>
        public void SetUniqueButtonClick(bool showButton, Action buttonEvent = null, string text = null, bool enableClick = true)
        {
            uniqueButton.gameObject.SetActive(showButton);
            onUniqueButtonClick = buttonEvent;
            uniqueButton.SetText(text);
            uniqueButton.Clickable = enableClick;
        }

        public void SetUniqueButtonClickable(bool enableClick)
        {
            uniqueButton.Clickable = enableClick;
        }

        /// <summary>
        /// Clickable is forced true while the sprite is applied and the registered color is
        /// refreshed. The caller's previous setting is then restored, so a disabled button stays
        /// disabled afterwards.
        /// </summary>
        public void SetUniqueButtonSprite(UserBasicUniqueButtonSprite.SpriteType type)
        {
            var clickable = uniqueButton.Clickable;
            uniqueButton.Clickable = true;
            uniqueButtonSprite.SetSprite(type, uniqueButton.Text);
            uniqueButton.RefreshRegisteredColor();
            uniqueButton.Clickable = clickable;
        }

        protected override void OnAwake()
        {
            // Registered once; the default handlers check the callback fields at event time, so
            // later SetBaseClick/SetBaseLongPless calls take effect without re-registering.
            baseButton.AddEvent(InputEventType.OnLongPress, OnBaseLongPressDefaultEvent);
            baseButton.AddEvent(InputEventType.OnClick, OnBaseClickDefaultEvent);

            // The lambda reads onUniqueButtonClick when clicked, so replacing it via
            // SetUniqueButtonClick changes behavior immediately.
            uniqueButton.AddEvent(InputEventType.OnClick, () => { onUniqueButtonClick.NullSafeInvoke(); });

            // Loads the card thumbnail prefab and instantiates it. SetParent with false keeps its
            // local position, rotation and scale relative to the container rather than its world
            // placement.
            var uniqueButtonObject = AssetLoader.Load<GameObject>(AssetPath.CardThumbnailPath);
            var go = UnityEngine.Object.Instantiate(uniqueButtonObject);
            thumbnail = go.GetComponent<CardThumbnail>();
            thumbnail.transform.SetParent(thumbnailContainer, false);
        }

        /// <summary>
        /// An empty level hides the label; a non-empty one only sets the text and leaves the active
        /// state as it was.
        /// </summary>
        private void SetUserLevel(string level)
        {
            if (string.IsNullOrEmpty(level))
            {
                userLevel.gameObject.SetActive(false);
                return;
            }

            userLevel.text = level;
        }

        private void SetUserName(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                userName.gameObject.SetActive(false);
                return;
            }

            // Re-activated here, so a reused view shows the name again after an earlier empty name
            // hid it.
            userName.gameObject.SetActive(true);
            userName.text = name;
        }

        /// <summary>
        /// Same rule as the level: empty hides, non-empty only sets text.
        /// </summary>
        private void SetLastLogin(string login)
        {
            if (string.IsNullOrEmpty(login))
            {
                lastLogin.gameObject.SetActive(false);
                return;
            }

            lastLogin.text = login;
        }

        private void SetLeaderSkill(string skill)
        {
            // Hidden by scaling to zero rather than deactivating; the text is still assigned, even
            // when null or empty.
            leaderSkill.transform.localScale = (string.IsNullOrEmpty(skill)) ? Vector3.zero : Vector3.one;
            leaderSkill.Text = skill;
        }

        /// <summary>
        /// A caller-supplied handler takes precedence and stops here. Without one, the user detail
        /// dialog opens for the stored user. Before Set has run, a click does nothing.
        /// </summary>
        private void OnBaseClickDefaultEvent()
        {
            if (onBaseClick != null)
            {
                onBaseClick.NullSafeInvoke();
                return;
            }

            if (userBasic != null)
            {
                var userDetailMemory = UserDetailDialogItem.CreateParameter(userBasic.UserId);
                FullScreenDialog.Open(AssetPath.UserDetailDialogItemPath, userDetailMemory);
            }
        }

        /// <summary>
        /// Same precedence as the click: caller handler first, else the user detail dialog, else
        /// nothing.
        /// </summary>
        private void OnBaseLongPressDefaultEvent()
        {
            if (onBaseLongPless != null)
            {
                onBaseLongPless.NullSafeInvoke();
                return;
            }

            if (userBasic != null)
            {
                var userDetailMemory = UserDetailDialogItem.CreateParameter(userBasic.UserId);
                FullScreenDialog.Open(AssetPath.UserDetailDialogItemPath, userDetailMemory);
            }
        }
    }
}
