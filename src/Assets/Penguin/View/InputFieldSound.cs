/*
 * Plays the common decision sound through the shared Sound singleton whenever a pointer goes down
 * on this object.
 */
using UnityEngine.EventSystems;
using Penguin.DM;

namespace Penguin.View
{
    public class InputFieldSound : ViewBase, IPointerDownHandler
    {
        public InputFieldSound() {}

        // タッチ時にサウンドを鳴らす
        public void OnPointerDown(PointerEventData eventData)
        {
            SingletonMonoBehaviour<Sound>.Instance.Play(SoundDM.GetCueInfo(Penguin.DM.Dbapi.SoundEvent.CommonDecision));
        }
    }
}
