/*
 * Shows one live in a selection list. Setup stores the live info and a callback, displays the
 * live's name, and makes a click select the cell. Select prepares SoundManDM for that live and
 * tints the background yellow, while DeSelect resets it to white. BindEntryPoint adds a second
 * click handler on the same button that forwards to the stored callback.
 */
using Penguin.DM;
using Penguin.Extends;
using Penguin.View;
using UnityEngine;
using UnityEngine.UI;
using LiveInfo = Penguin.DM.SoundManDM.LiveInfo;

namespace Penguin.LiveTool.SoundManPrepare
{
    public class SoundManLiveMusicSelectCell : ViewBase
    {
        #region Fields

        [SerializeField]
        Text title;
        [SerializeField]
        Image background;

        EntryPoint entryPoint;
        LiveInfo info;
        System.Action<int> onClick;

        #endregion

        #region Properties

        public int Id
        {
            get
            {
                // Reading this before Setup throws, because info is still null.
                return info.Id;
            }
        }

        #endregion

        #region Public Methods

        public void BindEntryPoint(EntryPoint e)
        {
            this.entryPoint = e;

            var button = GetComponent<SimpleButton>();
            // This handler sits alongside the one Setup adds to the same button. It passes 0 to
            // the callback rather than the cell's Id, and does nothing if Setup has not yet stored
            // a callback.
            button.AddEvent(Jigbox.Components.InputEventType.OnClick, () =>
            {
                if (onClick != null)
                {
                    onClick(0);
                }
            });
        }

        public void Setup(LiveInfo info, System.Action<int> onClick)
        {
            this.info = info;
            this.onClick = onClick;

            var button = GetComponent<SimpleButton>();
            button.AddEvent(Jigbox.Components.InputEventType.OnClick, () =>
            {
                Select();
            });

            title.text = info.Name;
        }

        public void Select()
        {
            // Selecting a cell makes SoundManDM target this live's Id.
            SoundManDM.Setup(info.Id);
            background.color = Color.yellow;
        }

        public void DeSelect()
        {
            background.color = Color.white;
        }

        #endregion
    }
}
