/*
 * Creates an idol model for a suit and returns an operation that completes once the model is
 * ready. If the favorite-model pool has a parked model for the suit, that model is returned
 * through an operation whose result is already set. Otherwise four assets load in parallel, and a
 * shared countdown instantiates and initializes the model after the last one arrives. The pool
 * then gets a chance to keep the new model.
 */
using UnityEngine;
using System;
using Penguin.DM;
using Penguin.Loader;

namespace Penguin.View.Live2D
{
	public static class Live2DFactory
	{
		public static IAsyncOperation CreateIdolModel(Suit suit, Action<IdolModel> callback)
		{
			var idolModel = FavoriteIdolModelPool.Instance.Spawn(suit);
			if (idolModel != null)
			{
				var operation = new MultipleAsyncOperation<string>.Operation(1, x => callback.NullSafeInvoke(idolModel));
				operation.SetResult(0, null);
				return operation;
			}

			GameObject basePrefab = null;
			global::Live2D.Cubism.Core.CubismMoc mocAsset = null;
			TextAsset physics = null;
			Texture2D[] textures = null;
			IdolModel idol = null;
			// One for each load below. Whichever load finishes last brings this to 0 and builds
			// the model.
			var count = 4;
			
			var createOperation = new MultipleAsyncOperation<string>.Operation(1, x => callback.NullSafeInvoke(idol));
			Action onComplete = () =>
			{
				count--;
				if (count == 0)
				{
					var model = GameObject.Instantiate<GameObject>(basePrefab);
					idol = model.GetComponent<IdolModel>();
					model.name = suit.ModelName;

					idol.Initialize(suit, mocAsset, physics, textures, suit.ColliderPartNames, () =>
					{
						// The creation result is set only after Initialize finishes, and the
						// callback then gets the initialized model.
						createOperation.SetResult(0, null);
					});

					FavoriteIdolModelPool.Instance.Setup(idol);
				}
			};

			var basePrefabOperation = AssetLoader.LoadAsync<GameObject>(AssetPath.Live2DBasePrefabPath, prefab =>
			{
				basePrefab = prefab;
				onComplete();
			});
			var physicsOperation = AssetLoader.LoadAsync<TextAsset>(suit.PhysicsJsonAssetPath, physicsText =>
			{
				physics = physicsText;
				onComplete();
			});
			var mocOperation = AssetLoader.LoadAsync<global::Live2D.Cubism.Core.CubismMoc>(suit.MocAssetPath, moc =>
			{
				mocAsset = moc;
				onComplete();
			});
			var textureOperation = AssetLoader.LoadAllAsync<Texture2D>(suit.TexturePathNames, items =>
			{
				textures = items;
				onComplete();
			});
			
			// Bundles the four loads with the creation step, so the returned operation covers both
			// loading and initialization.
			var mixedOperation = new MixedAsyncOperation(new IAsyncOperation[] { 
				basePrefabOperation, 
				physicsOperation, 
				mocOperation, 
				textureOperation, 
				createOperation });

			return mixedOperation;
		}
	}
}
