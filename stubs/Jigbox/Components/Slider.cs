// Stands in for Jigbox.Components.Slider: a slider whose Value runs from 0 to 1, snapped to Steps when it has
// steps; raises its value-changed and step-changed events.
using System;
using Jigbox.Delegatable;
using UnityEngine;

namespace Jigbox.Components
{
    public class Slider : MonoBehaviour
    {
        private readonly DelegatableList onValueChanged = new DelegatableList();
        private readonly DelegatableList onStepChanged = new DelegatableList();

        [SerializeField]
        private float value;

        [SerializeField]
        private int steps;

        public float Value
        {
            get { return this.value; }
            set
            {
                float next = Mathf.Clamp01(value);
                if (this.steps > 0)
                {
                    next = Mathf.Round(next * this.steps) / this.steps;
                }
                if (next == this.value)
                {
                    return;
                }
                int step = this.CurrentStep;
                this.value = next;
                this.onValueChanged.Execute(next);
                if (this.steps > 0 && step != this.CurrentStep)
                {
                    this.onStepChanged.Execute(this.CurrentStep);
                }
            }
        }

        public int Steps
        {
            get { return this.steps; }
            set
            {
                this.steps = Math.Max(0, value);
                this.Value = this.value;
            }
        }

        public int CurrentStep
        {
            get { return this.steps > 0 ? (int)Math.Round(this.value * this.steps) : 0; }
            set
            {
                if (this.steps > 0)
                {
                    this.Value = (float)value / this.steps;
                }
            }
        }

        public void AddValueChangedEvent(Action<float> callback)
        {
            this.onValueChanged.Add(callback);
        }

        public void AddStepChangedEvent(Action<int> callback)
        {
            this.onStepChanged.Add(callback);
        }
    }
}
