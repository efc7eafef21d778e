/*
 * Builds one child object per model drawable and forwards each frame's drawable data to them by
 * index. Drawables named in the touchable list get an invisible hit mesh; all others get a drawn
 * mesh. A box collider spanning the hit meshes gives pointer clicks a target. Each click is mapped
 * into model space and tested against every hit mesh, and the names of those hit go to the touch
 * callback.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using System.Runtime.InteropServices;
using Live2D.Cubism.Core;

namespace Penguin.Cubism.Extends
{
    public class IdolMeshController : MonoBehaviour, IPointerClickHandler
    {
        private BoxCollider collider;
        private Action<string[]> onTouch;
        private List<IdolMeshCollider> meshColloderList = new List<IdolMeshCollider>();
        private List<IdolMeshRenderer> meshRendererList = new List<IdolMeshRenderer>();
        public IdolRenderer[] Renderers { get; private set; }
        public Texture2D Texture { get; private set; }

        [DllImport("Live2DCubismCore")]
        private static extern int csmGetDrawableCount(IntPtr model);
        
        public static IdolMeshController Create(Transform parent, string[] touchableMeshNames, Action<string[]> onTouch, IntPtr unmanagedModel, Texture2D texture)
        {
            // The controller lives on a new child named Renderer and passes that child's transform
            // to Setup, so the drawables and the box collider hang under it.
            var go = new GameObject("Renderer");
            go.transform.SetParent(parent, false);
            
            var renderer = go.AddComponent<IdolMeshController>();
            renderer.Setup(go.transform, touchableMeshNames, onTouch, unmanagedModel, texture);
            return renderer;
        }
        
        private void Setup(Transform parent, string[] touchableMeshNames, Action<string[]> onTouch, IntPtr unmanagedModel, Texture2D texture)
        {
            this.onTouch = onTouch;
            Texture = texture;

            // Renderers is indexed exactly like the model's drawables, and OnDynamicDrawableData
            // relies on that.
            Renderers = new IdolRenderer[csmGetDrawableCount(unmanagedModel)];
            var sharedMaterial = Resources.Load<Material>("Live2D/Cubism/Materials/Unlit");
            for (var i = 0; i < Renderers.Length; i++)
            {
                var go = new GameObject();
                go.transform.SetParent(parent, false);
                var drawable = new IdolDrawable();
                drawable.Setup(unmanagedModel, i);
                go.name = drawable.Id;
                
                if (touchableMeshNames.Any(x => x == go.name)) //当たり判定を付けるメッシュを着けるなら
                {
                    // A touchable drawable gets only the collider component and no MeshRenderer,
                    // so it is never drawn.
                    var renderer = go.AddComponent<IdolMeshCollider>();
                    renderer.Setup(drawable);
                    Renderers[i] = renderer;
                    meshColloderList.Add(renderer);
                }
                else //当たり判定を付けないならLive2Dを構成するためのMeshとして扱う
                {
                    var renderer = go.AddComponent<IdolMeshRenderer>();
                    renderer.Setup(drawable, sharedMaterial, texture);
                    Renderers[i] = renderer;
                    meshRendererList.Add(renderer);
                }
                
            }

            // Added after the loop so UpdateCollider can size it from the hit meshes just built.
            collider = parent.gameObject.AddComponent<BoxCollider>();
            UpdateCollider();
        }

        public void OnDynamicDrawableData(CubismDynamicDrawableData[] data, int order)
        {
            // data must follow drawable order and be no longer than Renderers. Every renderer gets
            // the same Order, which IdolMeshRenderer adds to each drawable's own render order.
            for (int i = 0; i < data.Length; ++i)
            {
                Renderers[i].Order = order;
                Renderers[i].OnUpdate(data[i]);
            }
            
            UpdateCollider();
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            var pos = eventData.enterEventCamera.ScreenToWorldPoint(eventData.position);
            // Undoes the parent's position and x scale to reach mesh-vertex space, assuming
            // uniform scale and no rotation: a parent at (2,0,0) with scale 0.5 and a click at
            // (3,1) gives (2,2).
            pos -= transform.parent.position;
            pos /= transform.parent.localScale.x;
            var touchedMeshNames = new List<string>();
            for (int i = 0; i < meshColloderList.Count; i++)
            {
                if (meshColloderList[i].OnTouchCheck(pos))
                {
                    // Reports GameObject names, which are the drawable Ids; overlapping hit meshes
                    // are all reported in one call.
                    touchedMeshNames.Add(meshColloderList[i].name);
                }
            }
            if (touchedMeshNames.Count > 0)
            {
                onTouch?.Invoke(touchedMeshNames.ToArray());
            }
        }

        private void UpdateCollider()
        {
            // With no touchable meshes, the box keeps the size it was created with.
            if (meshColloderList == null || meshColloderList.Count == 0) { return; }
            var bounds = meshColloderList[0].Mesh.bounds;
            var minPos = bounds.min;
            var maxPos = bounds.max;
            for (int i = 1; i < meshColloderList.Count; i++)
            {
                var targetBounds = meshColloderList[i].Mesh.bounds;
                if (targetBounds.min.x < minPos.x) { minPos.x = targetBounds.min.x; }
                if (targetBounds.max.x > maxPos.x) { maxPos.x = targetBounds.max.x; }
                
                if (targetBounds.min.y < minPos.y) { minPos.y = targetBounds.min.y; }
                if (targetBounds.max.y > maxPos.y) { maxPos.y = targetBounds.max.y; }
            }

            collider.center = (minPos + maxPos) / 2;
            // x and y span every hit mesh, while z comes from the first mesh alone.
            collider.size = new Vector3(maxPos.x - minPos.x, maxPos.y - minPos.y, (maxPos.z - minPos.z));
        }
    }
}
