/*
 * A Mask that, while enabled, puts a supplied material on its own graphic and on graphics in its
 * hierarchy whose material is named like Unity's default UI material. When disabled it sets those
 * graphics back to the default canvas material. Nothing changes until a material is given through
 * SetReverseMaterial, and every graphic it replaces is recorded in targetList so OnDisable undoes
 * exactly those.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Penguin.Extends
{
    [ExecuteInEditMode]
    [DisallowMultipleComponent]
    public class ReverseMask: Mask
    {
        private static readonly string ReverseMaskMaterialName = "ReverseMask";
        private static readonly string ReplaceTargetMaterialName = "Default UI Material";
        private Material reverseMaterial;
        private List<Graphic> targetList = new List<Graphic>();

        public ReverseMask()
        {
        }

        public void SetReverseMaterial(Material value)
        {
            this.reverseMaterial = value;
            this.SetReverseMaterial(base.transform);
        }

        private void SetReverseMaterial(Transform parent)
        {
            if (this.reverseMaterial == null)
            {
                return;
            }
            Graphic component = parent.GetComponent<Graphic>();
            // Only graphics whose current material carries the default UI material's name are
            // replaced, so graphics with custom materials are left as they are.
            if (component != null && string.Compare(component.material.name, ReplaceTargetMaterialName) == 0)
            {
                component.material = this.reverseMaterial;
                base.graphic.material = this.reverseMaterial;
                this.targetList.Add(component);
                this.targetList.Add(base.graphic);
            }
            // Each child is checked and then recursed into, walking the hierarchy depth first.
            for (int i = 0; i < parent.childCount; i++)
            {
                Transform parent2 = parent.GetChild(i);
                Graphic component2 = parent2.GetComponent<Graphic>();
                if (component2 != null && string.Compare(component2.material.name, ReplaceTargetMaterialName) == 0)
                {
                    component2.material = this.reverseMaterial;
                    this.targetList.Add(component2);
                }
                this.SetReverseMaterial(parent2);
            }
        }

        private void RemoveReverseMaterial()
        {
            foreach (Graphic current in this.targetList)
            {
                if (current != null)
                {
                    // Graphics go back to the canvas default material, not to whatever they had
                    // before, and destroyed ones, which Unity reports as null, are skipped.
                    current.material = Canvas.GetDefaultCanvasMaterial();
                }
            }
            this.targetList.Clear();
        }

        protected override void OnEnable()
        {
            // Materials are swapped before the base mask enables, and restored before it disables.
            this.SetReverseMaterial(base.transform);
            base.OnEnable();
        }

        protected override void OnDisable()
        {
            this.RemoveReverseMaterial();
            base.OnDisable();
        }
    }
}
