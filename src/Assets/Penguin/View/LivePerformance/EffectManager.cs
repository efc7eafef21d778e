using System.Collections.Generic;
using System.Linq;
using Penguin.Loader;
using UnityEngine;

namespace Penguin.View.LivePerformance
{
    /// <summary>
    /// ライブ演出コマンド(<see cref="BaseEffectCommand"/>)のGameObjectを用意し、<see cref="Engine"/>の時間で実行するクラスです
    /// </summary>
    public class EffectManager
    {
        private Engine engine;
        private Dictionary<string, GameObject> gameObjects = new Dictionary<string, GameObject>();
        private List<BaseEffectCommand> commands = new List<BaseEffectCommand>();
        private List<IScheduler> workers = new List<IScheduler>();
        private HashSet<BaseEffectCommand> readyCommands = new HashSet<BaseEffectCommand>();
        private List<BaseEffectCommand> executedCommands = new List<BaseEffectCommand>();

        public EffectManager(Engine engine)
        {
            this.engine = engine;
        }

        /// <summary>
        /// 全てのコマンドのSetUpが済んだかどうか
        /// </summary>
        public bool AllCommandsSetUp { get; private set; }

        /// <summary>
        /// プレファブのパスに対応するGameObjectを登録します。登録されたパスはロードしません
        /// </summary>
        public void RegisterGameObject(string prefabAssetPath, GameObject gameObject)
        {
            gameObjects[prefabAssetPath] = gameObject;
        }

        /// <summary>
        /// プレファブのパスに対応するGameObjectを返します。無いときはnullです
        /// </summary>
        public GameObject GetGameObject(string prefabAssetPath)
        {
            GameObject gameObject;
            return gameObjects.TryGetValue(prefabAssetPath, out gameObject) ? gameObject : null;
        }

        public void ScheduleCommands(IList<BaseEffectCommand> effectCommands)
        {
            foreach (var command in effectCommands) {
                if (command == null)
                    continue;
                var c = command;
                commands.Add(c);
                workers.Add(engine.Scheduler.Time(c.Time, () => {
                    if (readyCommands.Contains(c)) {
                        c.Execute(engine);
                        executedCommands.Add(c);
                    }
                    return true;
                }));
            }
        }

        public void UnscheduleAllCommands()
        {
            foreach (var worker in workers)
                worker.Stop();
            workers.Clear();
        }

        public void Pause()
        {
            foreach (var command in executedCommands)
                command.Pause(engine);
        }

        public void Resume()
        {
            foreach (var command in executedCommands)
                command.Resume(engine);
        }

        public IAsyncOperation LoadAssetsAsync()
        {
            var paths = commands.Select(c => c.PrefabAssetPath)
                .Where(p => !string.IsNullOrEmpty(p) && !gameObjects.ContainsKey(p))
                .Distinct().ToArray();
            return AssetLoader.LoadAllAsync<GameObject>(paths, prefabs => {
                engine.AddLoadCallback(() => {
                    for (int i = 0; i < prefabs.Length; i++) {
                        if (prefabs[i] != null)
                            gameObjects[paths[i]] = Object.Instantiate(prefabs[i]);
                    }
                    SetUpCommands();
                });
            });
        }

        void SetUpCommands()
        {
            var allSetUp = true;
            foreach (var command in commands) {
                var gameObject = string.IsNullOrEmpty(command.PrefabAssetPath) ? null : GetGameObject(command.PrefabAssetPath);
                if (command.SetUp(gameObject))
                    readyCommands.Add(command);
                else
                    allSetUp = false;
            }
            AllCommandsSetUp = allSetUp;
        }
    }
}
