/*
 * Loads and caches story assets for NovelKit. LoadScenario fetches a scenario text, indexes the
 * resources its header declares, then preloads prefabs, materials and voice motions into one
 * shared dictionary, completing a three-slot operation. Load only reads that dictionary, so it
 * needs the matching preload to have finished. InScenarioLoadAsync loads later assets directly,
 * wrapping each load in status-manager start and end calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Penguin.Loader;
using NovelKit = Jigbox.NovelKit;
using UObject = UnityEngine.Object;

namespace Penguin.View.Story
{
	/// <summary>
	/// NovelKitのリソース読み込み
	/// </summary>
	public class AdvPenguinResourceLoader : NovelKit.IAdvResourceLoader
	{
		/// <summary>
		/// 読込済みのオブジェクト
		/// </summary>
		private Dictionary<string, object> loadedObjects;

		static Dictionary<string, int> fss;
		static Dictionary<string, int> fst;

		public AdvPenguinResourceLoader(AdvScenarioStatusManager stateManager){
			StateManager = stateManager;
			// Keys are asset paths or motion names; Dictionary.Add throws on a duplicate key, so
			// each name can be cached only once per loader.
			loadedObjects = new Dictionary<string, object> ();
		}

		/// <summary>
		/// ScenarioStatusManagerを取得
		/// </summary>
		/// <value>The state manager.</value>
		public AdvScenarioStatusManager StateManager { get; private set; }

		/// <summary>
		/// アセットをリソースからロードする
		/// </summary>
		/// <param name="assetName">アセット名</param>
		/// <typeparam name="T">読み込むアセットの型</typeparam>
		public T Load<T>(string assetName, Func<T> fallback = null) where T : class
		{
			// Nothing is loaded on demand: a name that is missing, or stored as another type, ends
			// in an exception, and fallback is never used.
			if(loadedObjects.ContainsKey(assetName)){
				T target = loadedObjects[assetName] as T;
				if (target != null)
					return target;
			}
			throw new Exception(string.Format("story Load failure : {0}", assetName));
		}

		/// <summary>
		/// リソースを先読みする
		/// </summary>
		/// <param name="assetNameList">アセット名リスト</param>
		/// <param name="onLoad">読み込み後コールバック</param>
		public IAsyncOperation PreLoad (System.Collections.Generic.HashSet<string> assetNameList, Action onLoad)
		{
			var paths = assetNameList.ToArray<string>();
			// The callback pairs each returned asset with the path at the same index.
			return AssetLoader.LoadAllAsync<UObject> (paths, assets => 
				{
					for(var i = 0; i < paths.Length; i++){
						loadedObjects.Add(paths[i], assets[i] as UObject);
					}
					onLoad.NullSafeInvoke ();
				});
		}

		/// <summary>
		/// シナリオをロードする
		/// </summary>
		/// <param name="scenarioPath"></param>
		/// <param name="onLoad"></param>
		public IAsyncOperation LoadScenario(string scenarioPath, Action onLoad)
		{
			// Slot 0 is set when the text arrives, slot 1 after prefabs and materials, slot 2
			// after motions; onLoad is given as the operation's completion callback.
			var operation = new MultipleAsyncOperation<string>.Operation(3
				, paths => onLoad.NullSafeInvoke()
			  );
			
			var motionList = new HashSet<string>();
			// These base prefabs are preloaded whatever the script contains.
			HashSet<string> pathList = new HashSet<string>(){
				"Default/Prefabs/NovelKit/BackLogItem",
				"Default/Prefabs/NovelKit/AdvObject2D",
				"Default/Prefabs/NovelKit/AdvObjectAnimator",
				"Default/Prefabs/NovelKit/AdvObjectLive2D",
				"Default/Prefabs/NovelKit/AdvObjectScreenEffection",
			};
			
			AssetLoader.LoadAsync<UnityEngine.TextAsset>(scenarioPath, (asset) =>
				{
					operation.SetResult(0, null);
					loadedObjects.Add(scenarioPath, asset);

					string[] script = asset.text.Split ('\n');

					var resourceDistribution = GetResourceDistribution (script);
					foreach(var categoryName in resourceDistribution.Keys){
						switch(categoryName){
						case "Material":
							{
								// Material names are relative, so "x" becomes
								// Path.Combine(NovelKitMaterialPathPrefix, "x").
								pathList.UnionWith(resourceDistribution[categoryName].Select(r => System.IO.Path.Combine(Penguin.DM.Dbapi.Constant.NovelKitMaterialPathPrefix, r)).ToList());
								break;
							}
						case "ScreenEffection":
						case "script":
						case "definition":
							{
								pathList.UnionWith(resourceDistribution[categoryName]);
								break;
							}
						case "Motion":
							{
								motionList.UnionWith(resourceDistribution[categoryName]);						
								break;
							}
						case "Character":
						case "sound":
						case "Sprite":
						case "Bg":
						case "Cg":
						case "Emotional":
						case "Effect":
						case "Other":
						case "Mask":
						// These categories are indexed but not preloaded here.
						default:
							{
								break;
							}
						}
					}

					//画像とフォント先読込
					PreLoad(pathList,() => 
						{
							operation.SetResult(1, null);
						});

					//Motion先読込
					PreLoadMotion(motionList, () => {
						operation.SetResult(2, null);
					});
				});
			
			return operation;
		}

		/// <summary>
		/// シナリオ中のリソースロードを実行する
		/// </summary>
		/// <param name="path">選択肢で後から読み込まれるPrefabへのパス(Penguin.Loader.AssetLoader.NovelKitResourceのパス以下)</param>
		/// <param name="callback">リソース読込終了時の処理</param>
		/// <typeparam name="T">Load後の型</typeparam>
		public void InScenarioLoadAsync<T>(string path, Action<T> callback) where T : UObject
		{
			//状態を開始状態に
			StateManager.LoadStart ();
			
			//ロード開始
			AssetLoader.LoadAsync<T> (path, (asset) => {

				StateManager.LoadEnd ();

				// LoadEnd runs before this check, so the status manager leaves its loading state
				// even when the exception below is thrown.
				if (asset == null)
				{
					//ロードに失敗
					throw new Exception(string.Format("not found : {0}", path));
				}
				
				callback.Invoke(asset);
			});
		}

		/// <summary>
		/// Scenarioのデータから、指定のデータがどの階層に位置しているかの索引を作成する
		/// </summary>
		/// <param name="script"></param>
		/// <returns></returns>
		private Dictionary<string, List<string>> GetResourceDistribution(string[] script)
		{
			var indexById = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<string>>();
			
			//1行目は特別。category=xxx,count=xxxx
			string[] parts = script[0].Split(Jigbox.NovelKit.AdvScriptParams.Delimiter,StringSplitOptions.RemoveEmptyEntries);
			int hierarchy = 0;
			foreach (var part in parts)
			{
				string[] keyvaluePair = part.Split('=');
				string key = keyvaluePair[0];
				// max is cumulative, so each part continues where the previous one stopped.
				int max   = hierarchy + int.Parse(keyvaluePair[1]);
				
				while (hierarchy < max)
				{
					hierarchy++;
					if (key == "resource")
					{
						//resourceの場合はカテゴリとリソース名に分けて登録する
						string[] resources = script[hierarchy].Split(Jigbox.NovelKit.AdvScriptParams.Delimiter,StringSplitOptions.RemoveEmptyEntries);
						// The first field is the category and the second the name; any further
						// fields are ignored.
						string category  = resources[0];
						string resource  = resources[1];
						if(!indexById.ContainsKey(category))
						{
							indexById.Add (category, new List<string> ());
						}
						indexById[category].Add(resource);
					}
					else
					{
						if(!indexById.ContainsKey(key))
						{
							indexById.Add (key, new List<string> ());
						}
						indexById[key].Add(script[hierarchy]);
				   }
				}
			}
			return indexById;
		}

		/// <summary>
		/// Motionを先読みする
		/// </summary>
		private void PreLoadMotion(HashSet<string> motionList, Action onLoad)
		{
			int loadCount = 0;
			
			// With no motions, onLoad fires at once and the loop below does nothing.
			if(motionList.Count == 0)
			{
				onLoad.NullSafeInvoke();
			}
			
			loadCount = motionList.Count;
			foreach (var motionName in motionList)
			{
				Penguin.View.Live2D.EventGroupFactory.CreateFromVoiceMotionAsync(Penguin.DM.StoryLive2DDM.GetVoiceMotion(motionName), (eventGroup) => 
				    {
						loadedObjects.Add(motionName,eventGroup);
						// Callbacks may arrive in any order; onLoad runs when the last one brings
						// the counter to zero.
						if(--loadCount == 0)
						{
							onLoad.NullSafeInvoke();
						}
					});
			}	
		}
	}
}
