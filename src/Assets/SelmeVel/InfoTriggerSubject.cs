/*
 * Shows every given info trigger with the same onOpen and one shared countdown callback; onClose
 * fires with infoEnum once that countdown has been invoked as many times as there are triggers.
 */
using System;

using UnityEngine;

using Penguin.DM.Dbapi;
using Penguin.View.Common;

using InfoTrigger = Penguin.DM.Dbapi.InfoTrigger;

namespace SelmeVel
{
    /// <summary>
    /// InfoTriggerSubject.
    /// </summary>
    internal static class InfoTriggerSubject
    {
        public static void OnInfoTrigger(InfoTrigger infoEnum, Penguin.DM.InfoTriggerDM.IInfoTrigger[] infoTriggers,
            Action onOpen, Action<InfoTrigger> onClose)
        {
            var count = infoTriggers.Length;

            var countDown = new Action(() => {
                // With an empty array count starts at zero and onClose never fires; extra
                // invocations push count below zero without firing again.
                if (--count == 0 && onClose != null)
                {
                    onClose(infoEnum);
                }
            });

            foreach (var infoTrigger in infoTriggers)
            {
                Penguin.View.Common.InfoTrigger.ShowInfoTrigger(infoTrigger, onOpen, countDown);
            }
        }
    }
}
