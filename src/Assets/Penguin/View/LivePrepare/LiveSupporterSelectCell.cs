/*
 * One row of the supporter list. OnAwake creates a user display from a prefab inside the container
 * once and wires the button to the stored callback. The list calls Setup on each refresh, which
 * replaces the supporter and callback and switches between the user display and the "no supporter"
 * part. Because the button handler reads the fields when it fires, a reused cell always reports
 * the supporter it shows now.
 */
using System;
using Jigbox.Components;
using UnityEngine;
using Penguin.View.Common.UserBasic;
using Penguin.DM;
using Penguin.DM.Dbapi;
using LiveSupporter = Penguin.DM.LiveSupporterSelectDM.LiveSupporter;
using Penguin.Loader;

namespace Penguin.View.LivePrepare
{
    /// <summary>
    /// サポーター選択セル.
    /// </summary>
    public class LiveSupporterSelectCell : ViewBase
    {
        [SerializeField]
        private Transform userBasicContainer = null;

        [SerializeField]
        private Extends.SimpleButton button = null;

        [SerializeField]
        private GameObject noSupporterPart = null;

        /// <summary>
        /// Created in OnAwake, so Setup depends on OnAwake having run first.
        /// </summary>
        private UserBasic userBasic;
        private EntryPoint entryPoint;

        /// <summary>
        /// Both fields are replaced on every Setup call, and the click handler reads them at click
        /// time.
        /// </summary>
        private LiveSupporter supporter;
        private Action<LiveSupporter> onClick;

        /// <summary>
        /// エントリポイント保持.
        /// </summary>
        public void BindEntryPoint(EntryPoint e)
        {
            entryPoint = e;
        }

        /// <summary>
        /// セル更新.
        /// </summary>
        public void Setup(LiveSupporter supporter, Action<LiveSupporter> onClick)
        {
            this.supporter = supporter;
            this.onClick = onClick;

            // A null supporter shows the placeholder part. The button still calls onClick, passing
            // null.
            if (supporter == null)
            {
                noSupporterPart.SetActive(true);
                userBasic.gameObject.SetActive(false);
            }
            else
            {
                noSupporterPart.SetActive(false);
                userBasic.gameObject.SetActive(true);
                userBasic.Set(supporter);
                userBasic.SetUniqueButtonClick(false, null, null, true);
            }
        }

        /// <inheritdoc/>
        protected override void OnAwake()
        {
            // Loads and instantiates the prefab synchronously. Parenting with worldPositionStays
            // false keeps the prefab's local layout inside the container.
            GameObject asset = AssetLoader.Load<GameObject>(AssetPath.UserBasicPath);
            GameObject obj = Instantiate(asset);
            userBasic = obj.GetComponent<UserBasic>();
            userBasic.transform.SetParent(userBasicContainer, false);

            // The handler does not capture the supporter; it reads the current field, so rows
            // reused across refreshes stay correct.
            button.AddEvent(InputEventType.OnClick, () =>
            {
                onClick.NullSafeInvoke(supporter);
            });
        }
    }
}
