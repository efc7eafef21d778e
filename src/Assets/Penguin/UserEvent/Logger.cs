/*
 * Keeps an in-memory list of the latest 200 user events, newest first. It is fed by the Add
 * methods and, after Initialize, by Unity's log callback for exceptions. Each Add method stamps
 * its event with DateTime.Now and Time.frameCount. GetLogString renders the whole list as text,
 * one event per line.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Penguin.UserEvent
{
    public static class Logger
    {
        private const int LogMax = 200;

        /// <summary>
        /// The newest event sits at the front, and AppendUserEvent trims from the back.
        /// </summary>
        private static LinkedList<UserEvent.Event> userEvents = new LinkedList<UserEvent.Event>();

        private static bool isReady = false;

        public static void Initialize()
        {
            // Guard against a second subscription, which would record every exception twice.
            if (isReady) return;
            isReady = true;
            Application.logMessageReceived += LogHandler;
        }

        public static string GetLogString()
        {
            var sb = new StringBuilder();
            foreach (var userEvent in userEvents)
            {
                sb.AppendLine(userEvent.ToString());
            }
            return sb.ToString();
        }

        public static void AppendUserEvent(UserEvent.Event userEvent)
        {
            userEvents.AddFirst(userEvent);
            // After AddFirst the list holds at most one event over the limit, so removing one
            // keeps the count at 200: the 201st add drops the oldest event.
            if (userEvents.Count > LogMax)
            {
                userEvents.RemoveLast();
            }
        }

        public static void AddExceptionEvent(string message, string stackTrace)
        {
            AppendUserEvent(new ExceptionEvent(message, stackTrace, DateTime.Now, Time.frameCount));
        }

        public static void AddUserTransitionEvent(string fromScene, string toScene)
        {
            AppendUserEvent(new TransitionEvent(fromScene, toScene, DateTime.Now, Time.frameCount));
        }

        /// <summary>
        /// The source scene is the active scene at call time, so call this before the active scene
        /// changes.
        /// </summary>
        public static void AddUserTransitionEvent(string toScene)
        {
            AddUserTransitionEvent(GetCurrentSceneName(), toScene);
        }

        public static void AddUserClickEvent(IList<string> hierarchy, string text, string image)
        {
            AppendUserEvent(new ButtonClickEvent(hierarchy, text, image, GetCurrentSceneName(), DateTime.Now, Time.frameCount));
        }

        public static void AddUserClickEvent(Jigbox.Components.BasicButton basicButton)
        {
            var hierarchy = GetHierarchy(basicButton.transform);
            var image = basicButton.GetComponentInChildren<UnityEngine.UI.Image>();
            // Uses the first Image found in the button or its children; a missing Image or sprite
            // gives an empty name instead of null.
            var imageName = image != null && image.sprite != null ? image.sprite.name : string.Empty;
            var text = basicButton.GetComponentInChildren<UnityEngine.UI.Text>();
            var textString = text != null ? text.text : string.Empty;
            AddUserClickEvent(hierarchy, textString, imageName);
        }

        private static string GetCurrentSceneName()
        {
            return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
        }

        private static IList<string> GetHierarchy(Transform transform)
        {
            var list = new List<string>();
            // Walks up to the root and inserts each name at the front, so the list reads from the
            // root down to the button.
            for (var u = transform; u != null; u = u.parent)
            {
                list.Insert(0, u.gameObject.name);
            }
            return list;
        }

        private static void LogHandler(string condition, string stackTrace, LogType logType)
        {
            // Only LogType.Exception is kept; errors, asserts, warnings and plain logs are
            // dropped.
            if(logType != LogType.Exception)
            {
                return;
            }
            AddExceptionEvent(condition, stackTrace);
        }
    }
}
