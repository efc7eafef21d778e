/*
 * Drives scene changes through the scene stack kept by Jigbox's StackableSceneManager, where each
 * entry's Data holds a Jackpot.Memory with two keys: the scene parameter and a Stack of SubScene
 * objects whose top is the sub-scene to show. The public load and back calls build that sub-scene
 * stack and, except for an immediate BackToTitle, run the actual move inside LeavingScene, which
 * lets the current scene's controller finish leaving before the callback fires. LoadSceneCore logs
 * the transition, pushes the new entry and starts the load. The getters and
 * PushSubScene/PopSubScene read or change the Memory of the latest stack entry for a scene.
 */
using System;
using System.Collections.Generic;
using Penguin.View.Common;
using Penguin.View.Intro;
using Penguin.Extends;

namespace Penguin.View {
  public static class Transition {
    /// <summary>
    /// Memory keys used by every stack entry this class writes, and the getters below depend on
    /// these exact keys.
    /// </summary>
    public static readonly string SceneParamKey = "SceneParam";
    public static readonly string SubSceneStackKey = "SubSceneStack";

    /// <summary>
    /// デフォルトサブシーンをロードします
    /// </summary>
    public static void LoadScene(SceneInfo scene, object sceneParam = null) {
      PeLogger.Assert(scene != null, "scene cannot be null");
      // This is null when the scene registered no sub-scenes or marked none as default, and the
      // four-argument overload then pushes a null element.
      var subSceneInfo = SubSceneInfo.GetDefaultSubSceneInfo(scene.Name);
      LoadScene(scene, sceneParam, subSceneInfo, null);
    }

    /// <summary>
    /// サブシーンをロードします
    /// </summary>
    public static void LoadScene(SubSceneInfo subSceneInfo, object subSceneParam = null) {
      // Only the sub-scene's SceneName is stored, so the owning SceneInfo is resolved by name.
      // subSceneParam travels with the SubScene, and the scene parameter is null.
      var scene = SceneInfo.GetSceneInfo(subSceneInfo.SceneName);
      PeLogger.Assert(scene != null, "scene cannot be null");

      LoadScene(scene, null, subSceneInfo, subSceneParam);
    }

    /// <summary>
    /// シーンとサブシーン情報とパラメータを指定してロードします
    /// </summary>
    public static void LoadScene(SceneInfo scene, object sceneParam, SubSceneInfo subSceneInfo, object subSceneParam) {
      PeLogger.Assert(scene != null, "scene cannot be null");

      var subSceneStack = new Stack<SubScene>();
      // A null sub-scene still becomes one null element, so the stack passes the Count check in
      // the private LoadScene, and GetTopSubScene later returns that null.
      subSceneStack.Push(subSceneInfo == null ? null : new SubScene(subSceneInfo, subSceneParam));

      LoadScene(scene, subSceneStack, sceneParam);
    }

    public static void LoadSceneRemoveStack(SceneInfo sceneInfo) {
      LoadSceneRemoveStack(sceneInfo, sceneParam: null);
    }

    public static void LoadSceneRemoveStack(SceneInfo sceneInfo, object sceneParam) {
      // Uses the scene's default sub-scene with no sub-scene parameter.
      LoadSceneRemoveStack(sceneInfo, sceneParam, SubSceneInfo.GetDefaultSubSceneInfo(sceneInfo.Name), null);
    }

    public static void LoadSceneRemoveStack(SceneInfo sceneInfo, object sceneParam, SubSceneInfo subSceneInfo, object subSceneParam) {
      PeLogger.Assert(sceneInfo != null, "scene cannot be null");

      // Runs after the current scene has left. From any stack depth, the result is a Home entry
      // (its default sub-scene, null parameter) followed by the target entry, so backing out of
      // the target lands on Home.
      LeavingScene(() => {
        // シーンスタックの仕組み上、/HOME/TARGET_SCENE の2つのシーンのみの状態を作る
        // SCENE => SUB_SCENE の順でスタックしていく

        var sceneManager = Jigbox.SceneTransition.StackableSceneManager.Instance;
        sceneManager.ClearSceneStack();

        var rootMemory = new Jackpot.Memory();
        rootMemory.Set<object>(SceneParamKey, null);
        var rootSubSceneStack = new Stack<SubScene>();
        rootSubSceneStack.Push(new SubScene(SubSceneInfo.GetDefaultSubSceneInfo(SceneInfo.Home.Name), null));
        rootMemory.Set(SubSceneStackKey, rootSubSceneStack);

        sceneManager.PushSceneStack(SceneInfo.Home.Name, rootMemory);

        var subSceneStack = new Stack<SubScene>();
        subSceneStack.Push(new SubScene(subSceneInfo, subSceneParam));
        // LoadSceneCore pushes the target entry on top of Home and starts loading it.
        LoadSceneCore(sceneInfo, subSceneStack, sceneParam);
      });
    }

    public static void LoadSceneRemoveStack(SubSceneInfo subSceneInfo, object sceneParam) {
      PeLogger.Assert(subSceneInfo != null, "scene cannot be null");

      LeavingScene(() => {
        // シーンスタックの仕組み上、/HOME/TARGET_SCENE の2つのシーンのみの状態を作る
        // SCENE => SUB_SCENE DEFAULT => SUB_SCENE の順でスタックしていく

        var sceneManager = Jigbox.SceneTransition.StackableSceneManager.Instance;
        sceneManager.ClearSceneStack();

        var rootMemory = new Jackpot.Memory();
        rootMemory.Set<object>(SceneParamKey, null);
        var rootSubSceneStack = new Stack<SubScene>();
        rootSubSceneStack.Push(new SubScene(SubSceneInfo.GetDefaultSubSceneInfo(SceneInfo.Home.Name), null));
        rootMemory.Set(SubSceneStackKey, rootSubSceneStack);

        sceneManager.PushSceneStack(SceneInfo.Home.Name, rootMemory);

        var targetMemory = new Jackpot.Memory();
        targetMemory.Set<object>(SceneParamKey, null);

        var subSceneStack = new Stack<SubScene>();
        // The target's default sub-scene sits under the requested one, so popping the requested
        // sub-scene falls back to the default. If subSceneInfo is itself the default, it appears
        // twice.
        subSceneStack.Push(new SubScene(SubSceneInfo.GetDefaultSubSceneInfo(subSceneInfo.SceneName), null));
        subSceneStack.Push(new SubScene(subSceneInfo, sceneParam));

        var scene = SceneInfo.GetSceneInfo(subSceneInfo.SceneName);

        // sceneParam is passed both as the requested SubScene's parameter and as the scene
        // parameter.
        LoadSceneCore(scene, subSceneStack, sceneParam);
      });

    }

    public static void LoadSceneRemoveStack(SubSceneInfo subSceneInfo, object sceneParam, int removeCount) {
      PeLogger.Assert(subSceneInfo != null, "scene cannot be null");

      var sceneManager = Jigbox.SceneTransition.StackableSceneManager.Instance;
      // Removes removeCount entries at once, before the leave handling that LoadScene runs.
      // sceneParam is then passed as the sub-scene parameter, and the new entry's scene parameter
      // is null.
      sceneManager.RemoveSceneStack(removeCount);
      LoadScene(subSceneInfo, sceneParam);
    }

    /// <summary>
    /// 同じシーンへの遷移を許可しない（戻れる場合は戻る、戻れない場合は遷移を無効にする）
    /// </summary>
    public static void BackOrLoadScene(SceneInfo sceneInfo, object sceneParam = null) {
      PeLogger.Assert(sceneInfo != null, "scene cannot be null");
      var subSceneInfo = SubSceneInfo.GetDefaultSubSceneInfo(sceneInfo.Name);
      BackOrLoadScene(sceneInfo, sceneParam, subSceneInfo, null);
    }

    /// <summary>
    /// 同じシーンへの遷移を許可しない（戻れる場合は戻る、戻れない場合は遷移を無効にする）
    /// </summary>
    public static void BackOrLoadScene(SceneInfo sceneInfo, object sceneParam, SubSceneInfo subSceneInfo, object subSceneParam) {
      PeLogger.Assert(sceneInfo != null, "scene cannot be null");

      var subSceneStack = new Stack<SubScene>();
      subSceneStack.Push(new SubScene(subSceneInfo, subSceneParam));

      BackOrLoadScene(sceneInfo, subSceneStack, sceneParam);
    }

    public static void BackScene() {
      LeavingScene(() => {
        Jigbox.SceneTransition.StackableSceneManager.Instance.BackScene();
      });
    }

    public static void BackToTitle(bool immediately = false) {
      if (immediately) {
        // immediately skips LeavingScene, so the current controller's leave handling and
        // UnloadUnusedAssets do not run before the intro scene loads.
        Intro.Intro.LoadIntroScene();
      } else {
        LeavingScene(() => {
          Intro.Intro.LoadIntroScene();
        });
      }
    }

    public static object GetSceneParam(SceneInfo scene) {
      var sceneManager = Jigbox.SceneTransition.StackableSceneManager.Instance;
      // FindLast picks the most recent entry with this scene's name, because the same scene can
      // appear more than once in the stack. The method returns null when the scene is absent.
      var item = sceneManager.GetStackList().FindLast(stack => stack.SceneName == scene.Name);
      if (item == null) {
        return null;
      }
      var memory = item.Data as Jackpot.Memory;
      return memory.Get<object>(SceneParamKey);
    }

    public static void SetSceneParam(SceneInfo scene, object param) {
      var sceneManager = Jigbox.SceneTransition.StackableSceneManager.Instance;
      var itemInfo = sceneManager.GetStackList().FindLast(stack => stack.SceneName == scene.Name);
      if (itemInfo == null) {
        PeLogger.Error("Not found scene in scene stack: " + scene.Name);
        return;
      }
      // If the entry's Data is not a Memory, a fresh Memory holding only the parameter is
      // attached.
      var memory   = itemInfo.Data as Jackpot.Memory ?? new Jackpot.Memory();
      memory.Set(SceneParamKey, param);
      itemInfo.Data = memory;
    }

    public static SubScene GetTopSubScene(SceneInfo scene) {
      var subSceneStack = GetSubSceneStack(scene);
      // Returns null both when the scene is not on the stack and when its sub-scene stack is
      // empty.
      if (subSceneStack == null || subSceneStack.Count == 0) {
        return null;
      }
      return subSceneStack.Peek();
    }

    public static Stack<SubScene> GetSubSceneStack(SceneInfo scene) {
      PeLogger.Assert(scene != null, "scene cannot be null");
      var sceneManager = Jigbox.SceneTransition.StackableSceneManager.Instance;
      var item = sceneManager.GetStackList().FindLast(stack => stack.SceneName == scene.Name);
      if (item == null) {
        return null;
      }
      var memory = item.Data as Jackpot.Memory;
      return memory.Get<Stack<SubScene>>(SubSceneStackKey);
    }

    public static SubScene PopSubScene(SceneInfo scene) {
      var subSceneStack = GetSubSceneStack(scene);
      if (subSceneStack == null || subSceneStack.Count == 0) {
        PeLogger.Error("Cannot pop any sub scene from this scene");
        return null;
      }
      // Pops from the stack object stored in the Memory itself, so the change persists on the
      // scene entry without being written back.
      return subSceneStack.Pop();
    }

    public static void PushSubScene(SceneInfo scene, SubScene subScene) {
      var sceneManager = Jigbox.SceneTransition.StackableSceneManager.Instance;
      var stackInfo = sceneManager.GetStackList().FindLast(stack => stack.SceneName == scene.Name);
      if (stackInfo == null) {
        PeLogger.Error("Could not find target scene info");
        return;
      }

      var memory = stackInfo.Data as Jackpot.Memory;
      var subSceneStack = memory.Get<Stack<SubScene>>(SubSceneStackKey);
      // The stack is changed in place, and setting it back and reassigning Data keep the entry
      // holding this same Memory.
      subSceneStack.Push(subScene);
      memory.Set(SubSceneStackKey, subSceneStack);
      stackInfo.Data = memory;
    }

    private static void LoadSceneCore(SceneInfo scene, Stack<SubScene> subSceneStack, object sceneParam) {
      // ユーザー動作ログ
      UserEvent.Logger.AddUserTransitionEvent(scene.Name);

      // シーンの情報を更新
      var memory = new Jackpot.Memory();
      // A fresh Memory for each push means the new entry shares no parameters with an earlier
      // entry of the same scene.
      memory.Set(SceneParamKey, sceneParam);
      memory.Set(SubSceneStackKey, subSceneStack);
      // The entry is pushed before the load is requested, so the target's parameters are already
      // on the stack when loading begins.
      Jigbox.SceneTransition.StackableSceneManager.Instance.PushSceneStack(scene.Name, memory);

      // シーン遷移開始
      Jigbox.SceneTransition.StackableSceneManager.Instance.LoadScene(scene.Name);
    }

    /// <summary>
    /// When the current scene has no SceneController, unused assets are unloaded and the callback
    /// runs at once. Otherwise the controller first checks downloadable capacity, then unloads
    /// assets and hands the callback to LeavingSceneOrSubScene.
    /// </summary>
    private static void LeavingScene(Action callback) {
      var sceneName  = Jigbox.SceneTransition.StackableSceneManager.Instance.CurrentSceneName;
      var controller = Jigbox.SceneTransition.StackableSceneManager.Instance.GetSceneController(sceneName) as SceneController;
      if (controller == null) {
        UnityEngine.Resources.UnloadUnusedAssets();
        callback.NullSafeInvoke();
      } else {
        controller.EntryPoint.CheckDownloadableCapacity(() => {
          UnityEngine.Resources.UnloadUnusedAssets();
          controller.EntryPoint.LeavingSceneOrSubScene(null, callback);
        });
      }
    }

    private static void LoadScene(SceneInfo scene, Stack<SubScene> subSceneStack, object sceneParam = null) {
      PeLogger.Assert(scene != null, "scene cannot be null");
      PeLogger.Assert(subSceneStack != null, "subSceneStack cannot be null");
      // The stack must hold at least one element, and that element may itself be null.
      PeLogger.Assert(subSceneStack.Count > 0, "subSceneStack cannot be empty");

      LeavingScene(() => {
        LoadSceneCore(scene, subSceneStack, sceneParam);
      });
    }

    private static void BackOrLoadScene(SceneInfo scene, Stack<SubScene> subSceneStack, object sceneParam = null) {
      PeLogger.Assert(scene != null, "scene cannot be null");
      PeLogger.Assert(subSceneStack != null, "subSceneStack cannot be null");
      PeLogger.Assert(subSceneStack.Count > 0, "subSceneStack cannot be empty");

      Jigbox.SceneTransition.StackableSceneManager sceneManager = Jigbox.SceneTransition.StackableSceneManager.Instance;
      var stackList = sceneManager.GetStackList();
      // Finds the latest entry for this scene. With a stack of [Home, Card, Gacha] and scene Card,
      // the index is 1, and the transition returns to that Card entry instead of pushing a second
      // one.
      var stackListIndex = stackList.FindLastIndex(x => x.SceneName == scene.Name);
      if (stackListIndex < 0) {
        LoadScene(scene, subSceneStack, sceneParam);
      } else {
        LeavingScene(() => {
          // ユーザー動作ログ
          UserEvent.Logger.AddUserTransitionEvent(scene.Name);

          // 次のSubSceneを設定
          var memory = stackList[stackListIndex].Data as Jackpot.Memory;
          // A non-null sceneParam clears the whole Memory before being stored, while a null one
          // keeps the old scene parameter. The sub-scene stack is set afterwards, so RemoveAll
          // cannot drop it.
          if (sceneParam != null) {
            memory.RemoveAll();
            memory.Set(SceneParamKey, sceneParam);
          }
          memory.Set(SubSceneStackKey, subSceneStack);

          // 遷移
          sceneManager.BackLastScene(scene.Name);
        });
      }
    }
  }
}
