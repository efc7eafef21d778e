/*
 * Extension and static helpers for Unity views: find the outermost canvas, place one RectTransform
 * over another through screen space, and set layer or sorting order across a hierarchy. Also finds
 * the scene's entry point and scales a vector by the camera's aspect ratio.
 */
using System.Collections.Generic;
using Penguin.Extends;
using UnityEngine;
using System.Linq;

namespace Penguin.View.Common
{
    public static class ViewUtility
    {
        public static UnityEngine.Canvas GetParentCanvas(this Transform transform)
        {
            // Results run from this object upward, so the last element is the outermost canvas; no
            // canvas gives null.
            var parents = transform.GetComponentsInParent<UnityEngine.Canvas>();

            if (parents != null && parents.Length > 0)
            {
                return parents[parents.Length - 1];
            }

            return null;
        }

        public static void OverlayRectTransform(this Camera camera, RectTransform to, RectTransform from)
        {
            // Projects to's world position to the screen, then into from's parent space, so the
            // two transforms may sit in different hierarchies. from must have a parent with a
            // RectTransform.
            var screenPoint = RectTransformUtility.WorldToScreenPoint(camera, to.position);
            var parent = from.parent.GetComponent<RectTransform>();

            Vector2 localPoint;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(parent, screenPoint, camera, out localPoint);

            @from.pivot = to.pivot;
            @from.localPosition = localPoint;
            // Width and height are copied from to's rect into sizeDelta.
            @from.sizeDelta = new Vector2(to.rect.width, to.rect.height);
        }

        public static void SetLayerRecursively(this GameObject go, int layerNumber)
        {
            // Passing true includes inactive descendants as well as go itself.
            var transforms = go.GetComponentsInChildren<Transform>(true);
            foreach (var trans in transforms)
            {
                trans.gameObject.layer = layerNumber;
            }
        }

        public static void SetSortingOrderRecursively(GameObject go, int orderNumber)
        {
            var renderers = new List<Renderer>();
            // Only active descendants are collected. Particle system renderers are also Renderers,
            // so they appear in both lists and get the same order twice.
            var particleSystems = go.GetComponentsInChildren<ParticleSystem>();
            renderers.AddRange(particleSystems.Select(p => p.GetComponent<Renderer>()));
            var spriteRenderers = go.GetComponentsInChildren<Renderer>();
            renderers.AddRange(spriteRenderers);

            foreach (var r in renderers)
            {
                r.sortingOrder = orderNumber;
            }
        }

        public static EntryPointBase GetCurrentEntryPoint()
        {
            // The leading slash matches only a root-level object; null if it is absent or lacks
            // EntryPointBase.
            var entryPoint = GameObject.Find("/EntryPoint");
            if (entryPoint != null)
            {
                return entryPoint.GetComponent<EntryPointBase>();
            }

            return null;
        }

        public static Vector3 GetScreenAspectScale(Camera uiCamera, Vector3 baseScale, float baseAspect = 1.7777778f)
        {
            // A null camera or zero base aspect returns baseScale unchanged, avoiding a division
            // by zero.
            if (uiCamera == null || baseAspect == 0)
            {
                return baseScale;
            }

            // Example: a camera aspect of 2.0 with the default base multiplies the scale by about
            // 1.125.
            return baseScale * (uiCamera.aspect / baseAspect);
        }
    }
}
