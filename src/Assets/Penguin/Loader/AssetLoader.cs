/*
 * Loads Unity assets for main-thread callers, either synchronously from Resources for one prefab
 * prefix or asynchronously from Resources or from encrypted asset-bundle packs. Every public async
 * method funnels into LoadMain or LoadAllMain, which check AssetCache first, then wrap each
 * missing path in a LoadAsyncAction run by MultipleAsyncOperation and optionally store the
 * results. A LoadAsyncAction shares one AssetLoader per pending path, and that loader picks raw
 * texture decoding, bundle loading with dependencies, or a delayed Resources load. ResourceLoader,
 * AssetBundleLoader and ImageLoader each hold work to four at a time, and loadingCounter lets
 * Clean refuse to run while loads are pending.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using SelmeVel;
using Penguin;
using Penguin.Loader;
using Jackpot;
using System.IO;

using AssetMasterDataData = SelmeVel.AssetMasterData.Data;


namespace Penguin.Loader {
 /// <summary>
 /// このクラス、クライアントからの呼び出しはメインスレッドでのみれくしょんされるので、
 /// Lock等は行なっていません。 非同期ロードのコールバック内でクライアントのAssetLoaderの
 /// メソッドをがんがん呼び出すと危険です。
 /// </summary>
 public static class AssetLoader {
  /// <summary>
  /// Paths with this prefix go to Resources both in Load and in LoadAsyncAction.Run; every other
  /// path takes the texture or asset-bundle route.
  /// </summary>
  private const string ResourcePrefix = "Default/Prefabs/";
  /// <summary>
  /// Paths under these two prefixes are first read as raw image bytes and decoded into a Texture2D;
  /// without a master-data entry they fall through to the Resources fallback.
  /// </summary>
  private const string TexturePrefix = "Textures/";
  private const string Live2DTexturePrefix = "Live2D/Textures/";

  // LoadAsync のオーバーロードで、非同期用の Done を返す
  private static readonly DoneAsyncOperation Done = new DoneAsyncOperation();

  /// <summary>
  /// Incremented once per LoadMain or LoadAllMain call that has to go async, and decremented when
  /// its completion runs; cache hits never change it.
  /// </summary>
  private static int loadingCounter = 0;

  /// <summary>
  /// 非同期ロード中かどうかです。
  /// </summary>
  public static bool IsLoading {
   get {
    return loadingCounter > 0;
   }
  }

// api -------------

  /// <summary>
  /// 同期ロード。Default/Prefabs/ 以下は、"Resources/"を付けてロードします。
  /// 現状、これ以外の同期ロードは禁止しています。
  /// </summary>
  /// <param name="path">resource path</param>
  /// <param name="T">load asset type</param>
  public static T Load<T>(string path) where T : UnityEngine.Object {
   //---
   // 暫定的に同期ロードはDefaultにあるPrefabのみ
   //---
   if (!path.StartsWith(ResourcePrefix)) {
    // Any other path throws here instead of falling back to an async load.
    throw new Exception("Default/Prefabs/以外の同期ロードは禁止です : " + path);
   }

   // The path is passed to Resources.Load unchanged, prefix included; a null result becomes an
   // exception, so Load never returns null.
   var asset = Resources.Load<T>(path);
   if (asset == null) {
    throw new Exception("resource load failure : " + path);
   }
   return asset;
  }

  /// <summary>
  /// AssetBundleまたはResourceから非同期ロードします。
  /// </summary>
  public static IAsyncOperation LoadAsync<T>(string path, System.Action<T> callback, string info = null) where T : UnityEngine.Object {
   // Passes false for cache, so the loaded asset is not stored afterwards, and uses a zero tag.
   return LoadMain(path, callback, false, (Tag)0, info);
  }
  public static IAsyncOperation LoadAllAsync<T>(string[] pathArray, System.Action<T[]> callback, string info = null) where T : UnityEngine.Object {
   return LoadAllMain(pathArray, callback, false, (Tag)0, info);
  }

  /// <summary>
  /// Passes true for cache, so a successful load is stored in the pool for this T under the path.
  /// </summary>
  public static IAsyncOperation CacheAndLoadAsync<T>(string path, System.Action<T> callback, string info = null) where T : UnityEngine.Object {
   return LoadMain(path, callback, true, (Tag)0, info);
  }
  public static IAsyncOperation CacheAndLoadAllAsync<T>(string[] pathArray, System.Action<T[]> callback, string info = null) where T : UnityEngine.Object {
   return LoadAllMain(pathArray, callback, true, (Tag)0, info);
  }

  /// <summary>
  /// 指定したアセットをキャッシュにロードします。
  /// </summary>
  /// <returns>非同期ロードの終了を監視できるオペレーションオブジェクト</returns>
  public static IAsyncOperation Preload<T>(string path, System.Action callback = null, string info = null) where T : UnityEngine.Object {
   // The wrapper lambda is never null, so LoadMain's callback check passes even when callback is
   // omitted; the loaded asset itself is discarded.
   return LoadMain<T>(path, res => callback.NullSafeInvoke(), true, (Tag)0, info);
  }
  public static IAsyncOperation Preload<T>(string path, Tag tag, System.Action callback = null, string info = null) where T : UnityEngine.Object {
   return LoadMain<T>(path, res => callback.NullSafeInvoke(), true, tag, info);
  }
  /// <summary>
  /// Makes the same LoadMain call as CacheAndLoadAsync.
  /// </summary>
  public static IAsyncOperation CacheLoadAsync<T>(string path, System.Action<T> callback, string info = null) where T : UnityEngine.Object {
   return LoadMain(path, callback, true, (Tag)0, info);
  }

  /// <summary>
  /// 指定した複数のアセットをキャッシュにロードします。
  /// </summary>
  /// <returns>非同期ロードの終了を監視できるオペレーションオブジェクト</returns>
  public static IAsyncOperation PreloadAll<T>(string[] pathArray, System.Action callback = null, string info = null) where T : UnityEngine.Object {
   // As with Preload, the per-asset array is discarded and only completion is reported.
   return LoadAllMain<T>(pathArray, result => callback.NullSafeInvoke(), true, (Tag)0, info);
  }
  public static IAsyncOperation PreloadAll<T>(string[] pathArray, Tag tag, System.Action callback = null, string info = null) where T : UnityEngine.Object {
   return LoadAllMain<T>(pathArray, result => callback.NullSafeInvoke(), true, tag, info);
  }

  /// <summary>
  /// 非同期ロード中でなければ、キャッシュを全て破棄します。
  /// </summary>
  /// <param name="callback">キャッシュの破棄が完了した時に呼ばれます</param>
  public static void Clean(System.Action callback) {
   // These two calls run before the loading check, so they happen even when the method then
   // throws.
   Downloader.AbortDownloader();
   PackageInfo.ClearCache();

   // 非同期ロード中はキャッシュの削除を許可しない。
   // クライアント側が非同期ロード中に任意のタイミングで呼んで良いメソッドではない。
   // シーンの遷移時などにコントロールされる前提のメソッド。
   if (loadingCounter == 0) {
    // The caller's callback is handed to AssetCache.ClearAll rather than invoked here.
    AssetCache.ClearAll(true, callback);
   }
   else {
    throw new InvalidOperationException();
   }

   // ※loadingCounter == 0 なら、キャッシュは完全に無いはず。
  }

// impl ----------

  private static IAsyncOperation LoadMain<T>(string path, System.Action<T> callback, bool cache, Tag tag, string info = null) where T : UnityEngine.Object {
   // An empty path is rejected the same way as null.
   if (path == null || path == string.Empty) {
    throw new ArgumentException("path is null or empty");
   }
   if (callback == null) {
    throw new ArgumentException("callback is null");
   }

   //
   // キャッシュを見る
   //
   var asset = AssetCache.GetPool<T>().GetCache(path, cache, tag);
   // On a cache hit the callback runs synchronously, before LoadAsync returns Done.
   if (asset != null) {
    callback(asset);
    return Done;
   }

   loadingCounter++;
   // Captured now because inside the completion lambda the current stack would no longer show the
   // caller.
   string exceptionMessage = info ?? System.Environment.StackTrace; // 呼び出し元の情報
   var data = new LoadAsyncAction<T>[] { new LoadAsyncAction<T>(path, info) };
   return MultipleAsyncOperation<T>.Run(data, (result) => {
    // Decremented before the result checks, so a failing load that throws still releases its
    // count.
    loadingCounter--;
    if (result == null || result.Length != 1) {
     throw new Exception("invalid result : " + path + "\n" + exceptionMessage);
    }

    T asset2 = result[0];
    if (asset2 == null) {
     // ロードに失敗しました
     throw new Exception("resource load failure : " + typeof(T) + " : " + path + "\n" + exceptionMessage);
    }

    // Only a successfully loaded, non-null asset is cached.
    if (cache) {
     AssetCache.GetPool<T>().SetCache(path, tag, asset2);
    }

    callback(asset2);
   });
  }

  /// <summary>
  /// Only uncached paths are loaded and the results are merged back by index. For example, with
  /// paths a, b, c and only b cached: pathList is a, c, indexList is 0, 2, resultAll[1] is filled
  /// at once, and after loading result[0] goes to resultAll[0] and result[1] to resultAll[2].
  /// </summary>
  private static IAsyncOperation LoadAllMain<T>(string[] pathArray, System.Action<T[]> callback, bool cache, Tag tag, string info = null) where T : UnityEngine.Object {
   if (pathArray == null) {
    throw new ArgumentException("pathArray is null");
   }
   for (int i = 0; i < pathArray.Length; i++) {
    if (pathArray[i] == null || pathArray[i] == string.Empty) {
     throw new ArgumentException("pathArray[" + i + "] is null or empty");
    }
   }
   if (callback == null) {
    throw new ArgumentException("callback is null");
   }

   //
   // キャッシュを見る
   //
   var pathList = new List<string>();
   var indexList = new List<int>();
   var resultAll = new T[pathArray.Length];
   var pool = AssetCache.GetPool<T>();
   for (int i = 0; i < pathArray.Length; i++) {
    var path = pathArray[i];
    var asset = pool.GetCache(path, cache, tag);
    if (asset == null) {
     pathList.Add(path);
     indexList.Add(i);
    }
    else {
     resultAll[i] = asset;
    }
   }

   // When every path is a cache hit the callback runs synchronously with the full array.
   if (pathList.Count == 0) {
    callback(resultAll);
    return Done;
   }

   loadingCounter++;
   string exceptionMessage = info ?? System.Environment.StackTrace; // 呼び出し元の情報
   // Actions are built in pathList order, so result[i] lines up with pathList[i] and indexList[i].
   var data = pathList.Select(path => new LoadAsyncAction<T>(path, info)).ToArray();
   return MultipleAsyncOperation<T>.Run(data, (result) => {
    loadingCounter--;
    if (result == null || result.Length != pathList.Count) {
     throw new Exception("invalid result : {" + string.Join(",", pathArray) + "}\n" + exceptionMessage);
    }

    //
    // ロードの成否判定
    //
    var list = new List<string>();
    // Every failed path is collected so the exception lists them all at once.
    for (int i = 0; i < pathList.Count; i++) {
     if (result[i] == null) {
      list.Add(pathList[i]);
     }
    }
    // One null result fails the whole batch: the callback is not called and nothing is cached.
    if (list.Count > 0) {
     // ロード失敗したのが一つでもあったらエラー
     throw new Exception("resource load failure : {" + string.Join(",", list.ToArray()) + "}\n" + exceptionMessage);
    }

    for (int i = 0; i < pathList.Count; i++) {
     resultAll[indexList[i]] = result[i];
    }

    // Cache writes happen only after the whole batch has succeeded.
    if (cache) {
     var pool2 = AssetCache.GetPool<T>();
     for (int i = 0; i < pathList.Count; i++) {
      pool2.SetCache(pathList[i], tag, result[i]);
     }
    }

    callback(resultAll);
   });
  }

  /// <summary>
  /// Loads one path for MultipleAsyncOperation, reporting progress through SetProgress and the
  /// asset through SetResult.
  /// </summary>
  private class LoadAsyncAction<T> : MultipleAsyncOperation<T>.AsyncAction where T : UnityEngine.Object {
   private string path;
   private string info;

   public LoadAsyncAction(string path, string info) {
    this.info = info;
    this.path = path;
   }

   public override void Run() {
    // Resources path: the request's own progress is mapped into 0.1 to 0.9, so a request at 0.25
    // reports 0.1 + 0.25 × 0.8 = 0.3.
    if (path.StartsWith(ResourcePrefix)) {
     var progress = new Progress();
     SetProgress(progress);
     ResourceLoader.LoadAsync(path,
      request => {
       progress.SetRequest(request, 0.1f, 0.9f);
      },
      (T asset) => {
       SetResult(asset);
      });
    }
    else {
     // The first action for a path creates the AssetLoader, whose constructor starts the load;
     // later actions for the same pending path only add a callback. The onFinish delegate removes
     // the entry, so a later request starts a fresh load.
     if (!loaderDict.ContainsKey(path)) {
      loaderDict.Add(path, new AssetLoader(path,
       () => {
        loaderDict.Remove(path);
       }, info));
     }
     // All actions sharing this loader report the same Progress object.
     SetProgress(loaderDict[path].Progress);
     // Load only queues SetResult; the result arrives when the loader's Finish runs.
     loaderDict[path].Load(SetResult);
    }
   }

   /// <summary>
   /// Static inside the generic class, so each T has its own dictionary: a Sprite load and a
   /// Texture2D load of the same path do not share a loader.
   /// </summary>
   private static Dictionary<string, AssetLoader> loaderDict = new Dictionary<string, AssetLoader>();

   /// <summary>
   /// 非同期ロード中のプログレスです。
   /// </summary>
   private class Progress : MultipleAsyncOperation<T>.IProgress {
    /// <summary>
    /// At most one of these two sources is active; each setter clears the other.
    /// </summary>
    private AsyncOperation operation;
    private LoadAssetBundleOperation abOperation;
    private float start;
    private float end;

    public Progress() {
    }

    public float Value {
     get {
      if (operation != null) {
       // Maps source progress into start..end; with start 0.6, end 0.9 and progress 0.5 this gives
       // 0.6 + 0.5 × 0.3 = 0.75.
       return operation.progress * (end - start) + start;
      }
      else if (abOperation != null) {
       return abOperation.Progress * (end - start) + start;
      }
      else {
       // Before any source is set this returns start, which is 0 for a new Progress.
       return start;
      }
     }
    }

    public void SetRequest(AsyncOperation operation, float start, float end) {
     this.operation = operation;
     this.abOperation = null;
     this.start = start;
     this.end = end;
    }
    public void SetLoadAssetBundleOperation(LoadAssetBundleOperation operation, float start, float end) {
     this.operation = null;
     this.abOperation = operation;
     this.start = start;
     this.end = end;
    }
   }

   /// <summary>
   /// 非同期ロードの処理をするクラスです。
   /// </summary>
   private class AssetLoader {
    public Progress Progress { get; private set; }

    /// <summary>
    /// Callbacks from every action waiting on this path; set to null once Finish has delivered the
    /// result.
    /// </summary>
    private Queue<System.Action<T>> callbackList;
    public AssetLoader(string path, System.Action onFinish, string info) {
     callbackList = new Queue<System.Action<T>>();
     Progress = new Progress();

     // Master data is only looked up when asset bundles are enabled; a null here sends non-texture
     // paths to Resources.
     var data = Config.EnableAssetBundle ? AssetMasterData.Get(path) : null;
     // For texture paths with master data, ReadImage decrypts the bytes and decodes them, and the
     // constructor returns early; without data it returns false and the code below runs.
     if (path.StartsWith(TexturePrefix) ||
        path.StartsWith(Live2DTexturePrefix)) {
      // テクスチャ
      var loaded = ReadImage(path, data,
       (byte[] data2) =>
       {
        ImageLoader.LoadImage(path, data2,
         (Texture2D tex) =>
         {
          // The sprite covers the whole texture with a centred pivot.
          if (typeof(T) == typeof(Sprite)) {
           // スプライトの場合(暗黙的な変換は在るようだが、キャストできないのでこうする)
           var sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
           Finish(sprite as T, onFinish);
          }
          else {
           // For a T that Texture2D does not convert to, this gives null, which LoadMain and
           // LoadAllMain report as a load failure.
           Finish(tex as T, onFinish);
          }
         }
        );
       }, info);
      if (loaded) {
       // ロード中
       return;
      }
     }

     if (data != null) {
      // Bundle phase reports 0.1 to 0.4 of overall progress; once the bundle is open, asset
      // loading reports 0.6 to 0.9.
      Progress.SetLoadAssetBundleOperation(new LoadAssetBundleOperation(path, data,
       (AssetBundle assetBundle, Action unload) => {
        // All assets of type T are requested, but only the first one is used.
        var request = assetBundle.LoadAllAssetsAsync<T>();
        Progress.SetRequest(request, 0.6f, 0.9f);
        MainThreadDispatcher.Send(Worker(request,
         delegate {
            if (request.allAssets == null) {
             throw new System.Exception("LoadAllAssetsAsync failure (allAssets is null) : " + path);
            }
            if (request.allAssets.Length > 0) {
             // リストが取れた。(今は1つ分を返すようになっているので、最初の1つだけ返す)
             T asset = request.allAssets[0] as T;
             // Releases this use of the bundle and its dependencies; objects already loaded from
             // it stay usable because bundles are unloaded with Unload(false).
             unload();
             Finish(asset, onFinish);
             return;
            }
            //---
            // リストが取れないので、Prefabとして取得する
            //---
            var request2 = assetBundle.LoadAllAssetsAsync<GameObject>();
            // Fallback when the bundle has no asset of type T: load its GameObjects and take
            // component T from the first one.
            Progress.SetRequest(request, 0.91f, 0.95f);
            MainThreadDispatcher.Send(Worker(request2,
             delegate {
                if (request2.allAssets == null) {
                 throw new System.Exception("LoadAllAssetsAsync failure (allAssets 2 is null) : " + path);
                }
                if (request2.allAssets.Length > 0) {
                 // リストが取れた。(今は1つ分を返すようになっているので、最初の1つだけ返す)
                 GameObject object2 = request2.allAssets[0] as GameObject;
                 var asset2 = object2.GetComponent<T>();
                 unload();
                 if (asset2 == null) {
                  throw new System.Exception("GetComponent failure : " + path);
                 }
                 Finish(asset2, onFinish);
                }
                else {
                 throw new System.Exception("LoadAllAssetsAsync failure (allAssets 2 is empty) : " + path);
                }
               }));
         }));
      }, info), 0.1f, 0.4f);
     }
     else {
      // Logs when bundles are enabled but no entry exists, then loads from Resources after a 0.5
      // second delay through Scheduler.
      if (Config.EnableAssetBundle) {
       Debug.LogError("[Loader] " + path + " : AssetBundleが見つかりませんでした。");
      }

      // 擬似的な描画遅延。
      Scheduler.DelaySeconds(0.5f, () => ResourceLoader.LoadAsync<T>(path,
       request => { /* nop */ },
       asset => Finish(asset, onFinish)));
     }
    }
    //---
    // キャッシュを見るのは、もし同じリソースをロード中に、ロード要求があったとき
    //---
    public void Load(System.Action<T> callback) {
     // All callbacks queued here receive the same asset, in the order they were added.
     callbackList.Enqueue(callback);
    }

    /// <summary>
    /// Delivers the result to every waiting callback, then runs onFinish so the loaderDict entry is
    /// removed, then drops the queue and Progress.
    /// </summary>
    private void Finish(T res, System.Action onFinish) {
     while (callbackList.Count > 0) {
      callbackList.Dequeue()(res);
     }

     onFinish();

     this.callbackList = null;
     this.Progress = null;
    }
   }
  }

  /// <summary>
  /// Spreads image decoding across frames. Calls one to three decode at once; the fourth sets
  /// delay, is queued, and a later frame decodes up to four queued images, repeating until the
  /// queue is empty.
  /// </summary>
  private static class ImageLoader {
   private static int loadCounter = 0;
   private static bool delay = false;
   private static Queue<System.Action> queue = new Queue<System.Action>();

   private const int LoadCounterLimit = 4; // 1フレームで4枚づつ処理する程度でも十分重い

   public static void LoadImage(string path, byte[] data, System.Action<Texture2D> callback) {
    loadCounter++;
    // The check happens before queueing, so the call that switches on delay is itself deferred.
    if ((loadCounter % LoadCounterLimit) == 0 && !delay) {
     delay = true;
     DelayFrame();
    }

    if (delay) {
     queue.Enqueue(() => LoadMain(path, data, callback));
    }
    else {
     LoadMain(path, data, callback);
    }
   }
   private static void LoadMain(string path, byte[] data, System.Action<Texture2D> callback) {
    // Decoding is attempted up to three times; a failed LoadImage or an 8 by 8 result counts as a
    // failure, and after the third the method throws.
    const int RetryLimit = 3;
    for (int i = 0; i < RetryLimit; i++) {
     // The 2 by 2 size is replaced by the image's real size when LoadImage succeeds.
     var tex = new Texture2D(2, 2, TextureFormat.ARGB32, false);
     if (!tex.LoadImage(data)) {
      continue;
     }
     if (tex.width == 8 && tex.height == 8) {
      continue;
     }
     callback(tex);
     return;
    }
    throw new System.Exception("LoadImage failure : " + path);
   }
   private static void DelayFrame() {
    // LoadImage は軽くないので、すぐにロードしない
    Scheduler.DelayFrame(() => {
     // Each frame decodes at most LoadCounterLimit queued images, and the method reschedules
     // itself until the queue is empty.
     for (int i = 0; i < LoadCounterLimit  && queue.Count > 0; i++) {
      queue.Dequeue()();
     }
     if (queue.Count == 0) {
      delay = false;
     }
     else {
      DelayFrame();
     }
    }); 
   }
  }

  /// <summary>
  /// Keeps at most four Resources requests in flight; extra requests wait in the queue and start as
  /// earlier ones complete.
  /// </summary>
  private static class ResourceLoader {
   private static int loadCounter = 0;
   private static Queue<System.Action> queue = new Queue<System.Action>();

   private const int LoadCounterLimit = 4; // 多すぎると重くなるので同時に4個までしか処理しない

   public static void LoadAsync<T>(string path, System.Action<ResourceRequest> onStart, System.Action<T> onFinish) where T : UnityEngine.Object {
    if(loadCounter >= LoadCounterLimit) {
     queue.Enqueue(() => LoadMain(path, onStart, onFinish));
    }
    else {
     loadCounter++;
     LoadMain(path, onStart, onFinish);
    }
   }
   private static void LoadMain<T>(string path, System.Action<ResourceRequest> onStart, System.Action<T> onFinish) where T : UnityEngine.Object {
    var request = Resources.LoadAsync<T>(path);
    // The request is handed out before it is awaited, so Progress can track it.
    onStart(request);
    // Worker yields the request and then runs the delegate, so the delegate sees a finished
    // request.
    MainThreadDispatcher.Send(Worker(request,
     delegate {
      loadCounter--;
      // The slot is passed to the next queued load before onFinish runs, so the in-flight count
      // never goes above four.
      if (queue.Count > 0) {
       var data = queue.Dequeue();
       loadCounter++;
       data();
      }
      onFinish(request.asset as T);
     }));
   }

  }

  /// <summary>
  /// Keyed only by path, across all asset types, so a bundle needed by several operations is opened
  /// once and shared.
  /// </summary>
  private static Dictionary<string, AssetBundleLoader> abLoaderDict = new Dictionary<string, AssetBundleLoader>();
  /// <summary>
  /// Opens one bundle and shares it: the constructor starts or queues the load under the same
  /// four-at-a-time limit, and each user gets Unload as its release handle. When the last user
  /// releases it, the dictionary entry is removed and the bundle unloaded.
  /// </summary>
  private class AssetBundleLoader {
   private static int loadCounter = 0;
   private static Queue<System.Action> queue = new Queue<System.Action>();

   private const int LoadCounterLimit = 4; // 1フレームで4枚づつ処理する程度でも十分重い
   private UnityEngine.AssetBundleCreateRequest request;
   private AssetBundle assetBundle;
   private System.Action unloadAssetBundle;

   /// <summary>
   /// Number of users that have received the bundle and not yet called Unload.
   /// </summary>
   private int callbackCounter = 0;
   private Queue<System.Action<AssetBundle, System.Action>> callbackList = new Queue<System.Action<AssetBundle, System.Action>>();
   private System.Action onFinish;

   public AssetBundleLoader(string path, AssetMasterDataData assetData, System.Action onFinish, string info) {
    this.onFinish = onFinish;
    if(loadCounter >= LoadCounterLimit) {
     queue.Enqueue(() => Load(path, assetData, info));
    }
    else {
     loadCounter++;
     Load(path, assetData, info);
    }
   }

   /// <summary>
   /// Returns 1 once loaded, the request's progress scaled by 0.99 while loading, and 0 while still
   /// queued.
   /// </summary>
   public float Progress {
    get {
     if (callbackList == null) {
      return 1f;
     }
     if (request != null) {
      return request.progress * 0.99f;
     }
     return 0;
    }
   }

   /// <summary>
   /// AssetBundleを取得できたら呼ばれます
   /// </summary>
   public void Load(System.Action<AssetBundle, System.Action> callback) {
    // A null callbackList marks the loaded state, so the callback runs at once and counts as one
    // more user.
    if (callbackList == null) {
     // 既にロード済み
     if (assetBundle == null) {
      throw new System.Exception("assetBundle is null");
     }
     callbackCounter++;
     callback(assetBundle, Unload);
    }
    else {
     // ロード待ち
     callbackList.Enqueue(callback);
    }
   }
   private void Load(string path, AssetMasterDataData assetData, string info) {
    LoadFromMemoryAsync(path, assetData,
     (UnityEngine.AssetBundleCreateRequest request) => {
      this.request = request;
     },
     (AssetBundle result, System.Action unload) => {
      loadCounter--;
      if (queue.Count > 0) {
       var data = queue.Dequeue();
       loadCounter++;
       data();
      }
      assetBundle = result;
      unloadAssetBundle = unload;
      // The queue is detached before draining, so a callback that calls Load during the drain
      // takes the already-loaded branch.
      var tmp = callbackList;
      callbackList = null;
      callbackCounter = 0;
      while (tmp.Count > 0) {
       callbackCounter++;
       if (assetBundle == null) {
        throw new System.Exception("assetBundle is null");
       }
       tmp.Dequeue()(assetBundle, Unload);
      }
     }, info);
   }
   /// <summary>
   /// Reference count: with two users, the first Unload takes the count to 1 and does nothing; the
   /// second takes it to 0, removes the dictionary entry through onFinish and then unloads the
   /// bundle.
   /// </summary>
   private void Unload() {
    callbackCounter--;
    if(callbackCounter == 0) {
     assetBundle = null;
     var tmp = onFinish;
     var tmp2 = unloadAssetBundle;
     unloadAssetBundle = null;
     onFinish = null;
     tmp();
     tmp2();
    }
   }
  }

  /// <summary>
  /// Loads a bundle after its dependencies, each through its own nested operation. The main bundle
  /// starts only after every dependency has reported, and the release handle passed to the callback
  /// frees the main bundle and then all dependencies.
  /// </summary>
  private class LoadAssetBundleOperation {
   private AssetBundleLoader mainLoader;
   private List<LoadAssetBundleOperation> operationList = new List<LoadAssetBundleOperation>();
   private List<System.Action> unloadList = new List<System.Action>();

   public LoadAssetBundleOperation(string path, AssetMasterDataData assetData, System.Action<AssetBundle, System.Action> callback, string info) {
    if(assetData == null) {
     throw new Exception("assetData is null : " + path);
    }
    if (!Config.EnableAssetBundle) {
     throw new Exception("EnableAssetBundle must be true");
    }

    //> 依存ファイルのロード
    string[] array = AssetMasterData.GetDependencies(path).ToArray();
    // With two dependencies, the main load starts when the second dependency's unload handle
    // arrives.
    if (array.Length > 0) {
     foreach (string p in array) {
      // Each nested operation loads its own dependencies the same way, recursively.
      operationList.Add(new LoadAssetBundleOperation(p, AssetMasterData.Get(p), delegate(AssetBundle _, Action unload) {
       this.unloadList.Add(unload);
       if (this.unloadList.Count == array.Length) {
        Load(path, assetData, callback, info);
       }
      }, info));
     }
    } else {
     Load(path, assetData, callback, info);
    }
    //< 依存ファイルのロード
   }

   private void Load(string path, AssetMasterDataData assetData, System.Action<AssetBundle, System.Action> callback, string info) {
    this.mainLoader = LoadAssetBundleMain(path, assetData, delegate (AssetBundle assetBundle, Action unload) {
     // The caller's release handle unloads the main bundle, then every dependency, then drops this
     // operation's state.
     callback(assetBundle, delegate () {
      unload();
      foreach (var var in unloadList) {
       var();
      }
      this.mainLoader = null;
      this.operationList = null;
      this.unloadList = null;
     });
    }, info);
   }
   public float Progress {
    get {
     if (operationList == null) {
      return 1f;
     }
     float ret = 0f;
     if (mainLoader != null) {
      ret += mainLoader.Progress;
     }
     foreach (var oper in operationList) {
      ret += oper.Progress;
     }
     // Averages main and dependencies, with a main loader not yet started counting 0; main at 0.5
     // and two finished dependencies give 2.5 / 3 × 0.99 ≈ 0.825.
     return ret / (operationList.Count + 1) * 0.99f;
    }
   }
  }
  /// <summary>
  /// Reuses the pending or loaded AssetBundleLoader for the path, adds the callback as a user, and
  /// returns the loader for progress reporting.
  /// </summary>
  private static AssetBundleLoader LoadAssetBundleMain(string path, AssetMasterDataData assetData, System.Action<AssetBundle, System.Action> callback, string info) {
   if(!abLoaderDict.ContainsKey(path)) {
    abLoaderDict.Add(path, new AssetBundleLoader(path, assetData, () => {
     abLoaderDict.Remove(path);
    }, info));

   }
   var abLoader = abLoaderDict[path];
   abLoader.Load(callback);
   return abLoader;
  }
  /// <summary>
  /// The error handler turns any failure into an exception naming the path, with the original as
  /// the inner exception.
  /// </summary>
  private static void LoadFromMemoryAsync(string path, AssetMasterDataData assetData, System.Action<UnityEngine.AssetBundleCreateRequest> setRequest, System.Action<AssetBundle, System.Action> callback, string info) {
   // unload == assetBundle.Unload(false); を返す
   Subthread.Run(
    () => {
     // 暗号化ファイルを復号化する
     byte[] data = ReadDecrypt(PackageManager.GetPackPath(assetData.PackName), assetData.Head, assetData.Size, assetData.Key1, assetData.Key2);
     return () => {
      // > subthreadで復号化した byte[] data を LoadFromMemoryAsync に渡す。
      var request = AssetBundle.LoadFromMemoryAsync(data);
      setRequest(request);
      MainThreadDispatcher.Send(Worker(request,
       delegate {
        if (request.assetBundle == null) {
         throw new System.Exception("LoadFromMemoryAsync failure " + path);
        }
        callback(request.assetBundle, delegate {
         // Unload(false) frees the bundle but keeps objects already loaded from it.
         request.assetBundle.Unload(false);
        });
       }
       ));
     };
    },
    (e) => {
     throw new System.Exception("LoadFromMemoryAsync failure " + path, e);
    }, info);
  }

  /// <summary>
  /// Returns true when it started reading, and false without calling the callback when there is no
  /// master data.
  /// </summary>
  private static bool ReadImage(string path, AssetMasterDataData assetData, System.Action<byte[]> callback, string info) {
   if (assetData != null) {
    Subthread.Run(
     () => {
      // 暗号化ファイルを復号化する
      byte[] data = ReadDecrypt(PackageManager.GetPackPath(assetData.PackName), assetData.Head, assetData.Size, assetData.Key1, assetData.Key2);
      return () => {
       callback(data);
      };
     },
     (e) => {
      throw new System.Exception("ReadImage failure " + path, e);
     }, info);
    return true;
   }
   else {
    return false;
   }
  }

  /// <summary>
  /// Allocates size bytes for the native call to fill from offset head of the pack file; any
  /// nonzero code throws with that code.
  /// </summary>
  private static byte[] ReadDecrypt(string path, int head, int size, uint key1, uint key2) {
   byte[] data = new byte[size];
   int errorCode = PenguinExtern._Penguin_Decrypt(data, head, size, path, key1, key2);
   if (errorCode != 0) {
    throw new System.Exception(String.Format("ReadDecrypt failure : {0}", errorCode));
   }
   return data;
  }

  /// <summary>
  /// Yields the request and then calls onSuccess; there is no failure branch, so callers check the
  /// request themselves.
  /// </summary>
  private static IEnumerator Worker<T>(T request, System.Action onSuccess) where T : YieldInstruction {
   yield return request;
   onSuccess();
  }

  /// <summary>
  /// Always reports finished, with progress 1.
  /// </summary>
  private class DoneAsyncOperation : IAsyncOperation {
   public DoneAsyncOperation() {
   }

   public bool IsDone {
    get {
     return true;
    }
   }

   public float Progress {
    get {
     return 1f;
    }
   }
  }
 }

 public class PenguinExtern {
  /// <summary>
  /// The managed array is marshalled as a native array whose length is given by the size argument,
  /// parameter index 2.
  /// </summary>
  [System.Runtime.InteropServices.DllImport("Penguin", EntryPoint = "_Penguin_Decrypt")]
  public static extern int _Penguin_Decrypt([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPArray, SizeParamIndex = 2)] byte[] array, int head, int size, string path, uint key1, uint key2);

  public PenguinExtern() {
  }
 }
}
