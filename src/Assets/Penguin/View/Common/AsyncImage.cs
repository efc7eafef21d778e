/*
 * Loads one or more textures through AssetLoader and shows the first in a RawImage, with a loading
 * indicator while waiting and a tween on the image alpha once the textures arrive. Every LoadImage
 * overload funnels into LoadImages, which records the requested first path in
 * currentImageAssetPath. The load callback compares against that field, so only the latest request
 * is applied and earlier ones end in cancel. Subclasses hook LoadPreProcess and LoadSuccess to add
 * material or background handling. ClearCurrentImageData resets the state so the next request is
 * not treated as a repeat.
 */
using System;
using Jigbox.Tween;
using Penguin.Extends;
using Penguin.Loader;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using Jigbox.Components;

namespace Penguin.View.Common
{
    /// <summary>
    /// ローカルの画像のロード
    /// </summary>
    public class AsyncImage : ViewBase
    {
        [SerializeField]
        protected RawImage image;
        [SerializeField]
        private GameObject loading;

        /// <summary>
        /// Replaced with a new instance on each successful load and killed before a new load or a
        /// clear, so an older tween stops writing alpha into the image.
        /// </summary>
        protected TweenSingle tween = new TweenSingle();

        private Color color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
        /// <summary>
        /// The setter always zeroes alpha, so a tint assigned here stays invisible until a load or
        /// ClearCurrentImageData sets alpha again.
        /// </summary>
        protected Color Color
        {
            get
            {
                return color;
            }

            set
            {
                color = value;
                color.a = 0.0f;
            }
        }

        /// <summary>
        /// Starts null and holds the first path of the most recent accepted request; it is used
        /// both to skip repeats and to discard stale callbacks.
        /// </summary>
        private string currentImageAssetPath;

        public virtual void LoadImage(string imageAssetPath, Func<bool> changesPolicy = null)
        {
            LoadImage(imageAssetPath, null, null, changesPolicy);
        }

        public virtual void LoadImage(string imageAssetPath, Action success, Action cancel = null, Func<bool> changesPolicy = null)
        {
            LoadImages(new [] { imageAssetPath }, success, cancel, changesPolicy);
        }

        public virtual void LoadImages(string[] imageAssetPaths, Action success = null, Action cancel = null, Func<bool> changesPolicy = null)
        {
            // The repeat check uses the unfiltered first entry, so asking again for the path
            // already shown calls cancel without reloading. Before any load, a null first entry
            // also matches the initial null and cancels.
            if (imageAssetPaths == null || imageAssetPaths.Length == 0 || currentImageAssetPath == imageAssetPaths[0])
            {
                ActionExtends.NullSafeInvoke(cancel);

                return;
            }

            // Null and empty paths are dropped, so the texture array handed to LoadSuccess follows
            // the remaining paths; for example, {"a", "", "b"} loads "a" and "b".
            imageAssetPaths = imageAssetPaths.Where(path => !string.IsNullOrEmpty(path)).ToArray();
            if (imageAssetPaths.Length == 0)
            {
                ActionExtends.NullSafeInvoke(cancel);

                return;
            }

            currentImageAssetPath = imageAssetPaths[0];
            LoadPreProcess();
            // Clearing the texture now keeps the previous picture from showing while the new one
            // loads.
            image.texture = null;

            tween.Kill();

            // ローディングを表示
            if (!loading.activeSelf)
            {
                loading.SetActive(true);
            }

            loading.transform.localScale = Vector3.one;

            AssetLoader.CacheAndLoadAllAsync<Texture2D>(imageAssetPaths, texs =>
            {
                // ロード中に自分が削除された可能性をチェック
                if (this == null)
                {
                    return;
                }

                // Either a later LoadImages call has changed currentImageAssetPath or the caller's
                // policy rejects the result; in both cases the textures are not applied.
                if (currentImageAssetPath != imageAssetPaths[0] || (changesPolicy != null && !changesPolicy()))
                {
                    ActionExtends.NullSafeInvoke(cancel);

                    return;
                }

                loading.transform.localScale = Vector3.zero;
                LoadSuccess(success, texs);

            }, currentImageAssetPath);
        }

        protected virtual void LoadPreProcess()
        {
            color.a = 0.0f;
            image.color = color;
        }
        /// <summary>
        /// Assumes texs holds at least one texture; element 0 becomes the shown image.
        /// </summary>
        protected virtual void LoadSuccess(Action success, Texture2D[] texs)
        {
            image.texture = texs[0];
            image.texture.wrapMode = TextureWrapMode.Clamp;
            color.a = 0.0f;
            image.color = color;

            // フェードイン
            tween = new TweenSingle();
            tween.Begin = 1.0f;
            tween.Final = 1.0f;
            tween.Duration = 0.5f;
            // Each tween update writes its value into the alpha of the shared color field and
            // pushes it to the image; the destroyed check guards updates that outlive the object.
            tween.OnUpdate(c =>
            {
                if (this == null)
                {
                    return;
                }

                color.a = c.Value;
                image.color = color;
            });
            tween.Start();
            ActionExtends.NullSafeInvoke(success);
        }

        protected void ClearCurrentImageData()
        {
            tween.Kill();
            // Alpha 1 leaves whatever tint is in color fully visible, unlike the loading path,
            // which starts at 0.
            color.a = 1.0f;
            image.color = color;
            currentImageAssetPath = string.Empty;
            loading.transform.localScale = Vector3.zero;
        }
    }
}
