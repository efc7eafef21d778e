/*
 * Keeps at most one idol model, the one wearing the player's favorite suit, so it can be reused
 * instead of loaded again. Live2DFactory calls Spawn before loading a suit and Setup after
 * creating a model. UnSpawn parks the model as an inactive child of the pool, and Spawn takes it
 * back out and resets it. A parked model whose suit is no longer the favorite is let go the next
 * time Spawn runs.
 */
using UnityEngine;
using Penguin.DM;

namespace Penguin.View.Live2D
{
    public class FavoriteIdolModelPool : SingletonMonoBehaviour<FavoriteIdolModelPool>
    {
        protected override bool DontDestroyOnLoad
        {
            get { return true; }
        }

        private IdolModel favoriteModel;

        /// <summary>
        /// Adopts the new model only if its suit is the favorite and no model with that suit is
        /// already stored.
        /// </summary>
        public void Setup(IdolModel model)
        {
            var favorite = Live2DDM.GetFavoriteSuit();
            
            if (favorite == null)
            {
                return;
            }
            
            if (model.Suit.SuitId == favorite.SuitId)
            {
                if (favoriteModel != null)
                {
                    if (favoriteModel.Suit.SuitId != model.Suit.SuitId)
                    {
                        ReleaseBeforeFavoriteModel();
                        favoriteModel = model;
                    }
                }
                else
                {
                    favoriteModel = model;
                }
            }
        }

        public IdolModel Spawn(Suit suit)
        {
            var favorite = Live2DDM.GetFavoriteSuit();

            if (favoriteModel != null)
            {
                // Only a parked, inactive model is handed out, so a model already in use is never
                // returned twice.
                if (favoriteModel.Suit.SuitId == suit.SuitId && !favoriteModel.gameObject.activeSelf)
                {
                    favoriteModel.transform.parent = null;
                    favoriteModel.gameObject.SetActive(true);
                    favoriteModel.Reset();
                    return favoriteModel;
                }

                // The favorite suit changed or was cleared, so the stored model is dropped. null
                // is then returned so that the caller loads the suit normally.
                if (favorite == null || favoriteModel.Suit.SuitId != favorite.SuitId)
                {
                    ReleaseBeforeFavoriteModel();
                }
            }

            return null;
        }

        public void UnSpawn()
        {
            // The parent check keeps this from running twice on a model that is already parked.
            if (favoriteModel != null && favoriteModel.transform.parent != transform)
            {
                favoriteModel.transform.parent = transform;
                favoriteModel.gameObject.SetActive(false);
            }
        }

        private void ReleaseBeforeFavoriteModel()
        {
            // Only a parked model is unparented and forgotten. A model still in use stays stored.
            if (favoriteModel != null && favoriteModel.transform.parent == transform)
            {
                favoriteModel.transform.parent = null;
                favoriteModel = null;
            }
        }
    }
}
