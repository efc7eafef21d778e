/*
 * Base for logged user events, holding the kind, wall-clock time and Unity frame count that each
 * subclass constructor sets.
 */
using System;

namespace Penguin.UserEvent
{
    public abstract class Event
    {
        protected Event()
        {
        }

        public EventType Type { get; protected set; }
        public DateTime DateTime { get; protected set; }
        public int FrameCount { get; protected set; }
    }
}
