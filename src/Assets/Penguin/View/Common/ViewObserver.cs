/*
 * Keeps one scene-wide list of observable views and broadcasts typed notifications to them.
 * ViewObserver is a singleton front for an internal Observer, which is created in OnAwake and
 * cleared in OnFinish. Register and UnRegister add and remove subjects, and Notify walks the list,
 * invoking each subject's handler for the given type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Jackpot;

namespace Penguin.View.Common
{
    public class ViewObserver : SingletonMonoBehaviour<ViewObserver>
    {
        private Observer observer;

        public void Register(IObservable subject)
        {
            observer.Register(subject);
        }

        public void UnRegister(IObservable subject)
        {
            observer.UnRegister(subject);
        }

        public void Notify(ObserveType type)
        {
            observer.Notify(type);
        }

        public void NotifyGachaTicket(bool positive)
        {
            // The positive flag reaches handlers as the nullable increased argument, whereas plain
            // Notify passes null.
            observer.Notify(ObserveType.GachaTicket, positive);
        }

        protected override void OnAwake()
        {
            observer = new Observer();
        }

        protected override void OnFinish()
        {
            observer.Dispose();
        }
    }

    internal class Observer : IDisposable
    {
        private List<IObservable> subjects = new List<IObservable>();

        public void Register(IObservable subject)
        {
            if (subject == null)
            {
                PeLogger.Error("Invalid view element to observe");
                return;
            }

            // A subject already in the list is ignored, so each subject is notified at most once
            // per Notify.
            if (subjects.Contains(subject))
            {
                return;
            }

            subjects.Add(subject);
        }

        public void UnRegister(IObservable subject)
        {
            if (subject == null)
            {
                PeLogger.Error("Invalid view element to unregister");
                return;
            }

            // Remove returns false when the subject was never registered or was already removed,
            // and that case is only logged.
            if (!subjects.Remove(subject))
            {
                PeLogger.Error("Target not found");
            }
        }

        public void Notify(ObserveType type, bool? increased = null)
        {
            for (var i = 0; i < subjects.Count; ++i)
            {
                if (subjects[i] == null)
                {
                    continue;
                }

                // Subjects whose OnNotified map is null or lacks an entry for this type are
                // skipped.
                var map = subjects[i].OnNotified;
                if (map != null && map.ContainsKey(type))
                {
                    map[type].NullSafeInvoke(increased);
                }
            }
        }

        public void Dispose()
        {
            subjects.Clear();
        }
    }
}
