/*
 * Shows or hides objects by toggling Renderer.enabled, either on the object alone or across its
 * whole hierarchy, while leaving the GameObjects themselves active.
 */
using UnityEngine;

namespace Penguin.Extends
{
    /// <summary>
    /// 表示・非表示を切り替えられるようにメソッドを追加したもの
    /// </summary>
    public static class SetVisibleExtends
    {
        /// <summary>
        /// 表示・非表示を切り替える
        /// </summary>
        public static void SetVisibleRecursively( this GameObject self, bool visible )
        {
            // Passing true includes inactive children, so their renderers are set as well and the
            // setting applies once they are reactivated.
            var renderers = self.GetComponentsInChildren<Renderer>( true );
            for( var i = 0; i < renderers.Length; ++i ) {
                renderers[ i ].enabled = visible;
            }
        }

        /// <summary>
        /// 表示・非表示を切り替える
        /// </summary>
        public static void SetVisible( this GameObject self, bool visible )
        {
            var renderer = self.GetComponent<Renderer>();
            // An object without a Renderer is left unchanged.
            if( renderer != null ) {
                renderer.enabled = visible;
            }
        }
    }
}
