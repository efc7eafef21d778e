// Stands in for Jigbox.Components.ButtonBase: a pointer-driven button. The host's tap sends pointer down, up and
// click; while Clickable and enabled it raises OnPress, OnRelease and OnClick, OnLongPress after a held press
// and OnKeyRepeat while held; its transition and sound components are told of each event.
using System;
using System.Collections.Generic;
using Jigbox.Delegatable;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Jigbox.Components
{
    public class ButtonBase : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
    {
        public class EventEntry
        {
            public EventEntry(InputEventType type)
            {
                this.Type = type;
                this.Delegates = new DelegatableList();
            }

            public InputEventType Type { get; private set; }

            public DelegatableList Delegates { get; private set; }
        }

        private const float LongPressTime = 0.5f;
        private const float KeyRepeatDelay = 0.5f;
        private const float KeyRepeatInterval = 0.1f;

        private readonly List<EventEntry> entries = new List<EventEntry>();
        private bool clickable = true;
        private bool initialized;
        private bool pressed;
        private bool longPressed;
        private float pressTime;
        private float repeatTime;

        public List<EventEntry> Entries
        {
            get { return this.entries; }
        }

        public virtual bool Clickable
        {
            get { return this.clickable; }
            set
            {
                this.clickable = value;
                if (!value)
                {
                    this.Unlock();
                }
            }
        }

        public RaycastArea RaycastArea
        {
            get { return this.GetComponent<RaycastArea>(); }
        }

        public virtual Type DefaultTransitionClass
        {
            get { return null; }
        }

        public virtual Type DefaultSoundClass
        {
            get { return null; }
        }

        protected ButtonTransitionBase TransitionComponent { get; private set; }

        protected ButtonSoundBase SoundComponent { get; private set; }

        public bool AddEvent(InputEventType type, DelegatableObject.Callback callback)
        {
            this.Entry(type).Delegates.Add(callback);
            return true;
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (!this.IsInteractable())
            {
                return;
            }
            this.pressed = true;
            this.longPressed = false;
            this.pressTime = 0f;
            this.repeatTime = 0f;
            if (this.TransitionComponent != null)
            {
                this.TransitionComponent.NoticeSelect();
            }
            this.Raise(InputEventType.OnPress);
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
            if (!this.pressed)
            {
                return;
            }
            this.pressed = false;
            if (this.TransitionComponent != null)
            {
                this.TransitionComponent.NoticeDeselect();
            }
            this.Raise(InputEventType.OnRelease);
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (!this.IsInteractable() || this.longPressed)
            {
                this.longPressed = false;
                return;
            }
            this.Raise(InputEventType.OnClick);
        }

        protected override void Awake()
        {
            base.Awake();
            if (!this.initialized)
            {
                this.initialized = true;
                this.Init();
            }
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            this.Unlock();
        }

        protected virtual void Init()
        {
            this.TransitionComponent = this.GetOrAdd<ButtonTransitionBase>(this.DefaultTransitionClass);
            this.SoundComponent = this.GetOrAdd<ButtonSoundBase>(this.DefaultSoundClass);
        }

        protected virtual void Update()
        {
            if (!this.pressed)
            {
                return;
            }
            this.pressTime += Time.deltaTime;
            if (!this.longPressed && this.pressTime >= LongPressTime && this.HasEntry(InputEventType.OnLongPress))
            {
                this.longPressed = true;
                this.Raise(InputEventType.OnLongPress);
            }
            if (this.pressTime >= KeyRepeatDelay && this.HasEntry(InputEventType.OnKeyRepeat))
            {
                this.repeatTime += Time.deltaTime;
                if (this.repeatTime >= KeyRepeatInterval)
                {
                    this.repeatTime = 0f;
                    this.longPressed = true;
                    this.Raise(InputEventType.OnKeyRepeat);
                }
            }
        }

        private bool IsInteractable()
        {
            return this.clickable && this.isActiveAndEnabled;
        }

        private void Unlock()
        {
            if (this.pressed)
            {
                this.pressed = false;
                if (this.TransitionComponent != null)
                {
                    this.TransitionComponent.NoticeAutoUnlock();
                }
            }
        }

        private T GetOrAdd<T>(Type defaultType) where T : Component
        {
            T[] found = this.GetComponents<T>();
            T component = found.Length > 0 ? found[0] : null;
            if (component == null && defaultType != null && typeof(T).IsAssignableFrom(defaultType))
            {
                component = (T)this.gameObject.AddComponent(defaultType);
            }
            return component;
        }

        private EventEntry Entry(InputEventType type)
        {
            foreach (EventEntry entry in this.entries)
            {
                if (entry.Type == type)
                {
                    return entry;
                }
            }
            EventEntry added = new EventEntry(type);
            this.entries.Add(added);
            return added;
        }

        private bool HasEntry(InputEventType type)
        {
            foreach (EventEntry entry in this.entries)
            {
                if (entry.Type == type && entry.Delegates.Count > 0)
                {
                    return true;
                }
            }
            return false;
        }

        private void Raise(InputEventType type)
        {
            if (this.SoundComponent != null)
            {
                this.SoundComponent.NoticeEvent(type);
            }
            foreach (EventEntry entry in this.entries.ToArray())
            {
                if (entry.Type == type)
                {
                    entry.Delegates.Execute();
                }
            }
        }
    }
}
