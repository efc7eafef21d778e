/*
 * Test scene for the asset loader and GameObject pooling. Start queues an async load of the cell
 * prefab and a coroutine that waits for all queued operations before Setup runs. It also writes an
 * encrypted sample's bytes to persistent storage when a bundle file is found. Buttons then create
 * or remove one pool, spawn or despawn numbered cells in a scroll view through it, and load or
 * clear a texture. Cell buttons need the pool, and the pool needs the loaded prefab.
 */
using Jackpot;
using Penguin.Loader;
using Penguin.Pooling;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Penguin.Sandbox.Loader
{
    public class LoaderTest : MonoBehaviour
    {
        private static readonly string CellPath = "LoaderTestCell";
        /// <summary>
        /// Operations that WaitAsyncOperation polls; the list is cleared once they all finish.
        /// </summary>
        private List<IAsyncOperation> asyncOperations = new List<IAsyncOperation>();
        /// <summary>
        /// Spawned cells in spawn order. The first entry is the oldest, and it is the one DelCell
        /// removes.
        /// </summary>
        private List<LoaderTestCell> cellList = new List<LoaderTestCell>();
        /// <summary>
        /// Null until AddPool first runs and again after DelPool; AddCell and DelCell only log
        /// while it is null.
        /// </summary>
        private Pool goPool;
        private GameObject cellPrefab;
        /// <summary>
        /// Number given to the last spawned cell. Setup resets it to 0; after that it only grows,
        /// so numbers are not reused after deletions.
        /// </summary>
        private int maxIndex;

        [SerializeField]
        private Button addPoolButton;

        [SerializeField]
        private Button delPoolButton;

        [SerializeField]
        private Button addCellButton;

        [SerializeField]
        private Button delCellButton;

        [SerializeField]
        private Button addTexButton;
        [SerializeField]
        private Button delTexButton;

        [SerializeField]
        private ScrollRect scrollView;

        [SerializeField]
        private RawImage texture;

        private void Awake()
        {
            this.addCellButton.onClick.AddListener(AddCell);
            this.delCellButton.onClick.AddListener(DelCell);
            this.addPoolButton.onClick.AddListener(AddPool);
            this.delPoolButton.onClick.AddListener(DelPool);
            this.addTexButton.onClick.AddListener(AddTex);
            this.delTexButton.onClick.AddListener(DelTex);
        }

        // Use this for initialization
        private void Start()
        {
            this.asyncOperations.Add(
                AssetLoader.LoadAsync<GameObject>(
                    CellPath,
                    (prefab) =>
                    {
                        this.cellPrefab = prefab;
                    }));
            // Started after the load is queued, so the list is not empty when the coroutine first
            // checks it.
            this.StartCoroutine(this.WaitAsyncOperation(() =>
                {
                    this.Setup();
                }));

            // The bytes written here are what AddTex later checks for under persistentDataPath.
            if (File.Exists("AssetBundles/Windows/sample_encrypted"))
            {
                var sample = Resources.Load("AssetBundles/Android/sample_encrypted") as TextAsset;
                File.WriteAllBytes(Application.persistentDataPath + "/sample_encrypted.unity3d", sample.bytes);
            }
        }

        private void Setup()
        {
            Debug.Log("--All assets loaded--");
            this.maxIndex = 0;
        }

        private void AddPool()
        {
            // Created from the loaded prefab with 3 and three callbacks that deactivate, activate
            // and deactivate the object.
            var pool = GameObjectPool.Instance.CreatePool(
                this.cellPrefab,
                3,
                (go) => go.SetActive(false),
                (go) => go.SetActive(true),
                (go) => go.SetActive(false));
            // Only the first returned pool is kept. On later clicks the new return value is not
            // stored, and the existing pool is reported instead.
            if (this.goPool == null)
            {
                this.goPool = pool;
                Debug.Log("Create new pool: " + this.goPool.Id + " with " + this.goPool.EntryCount + " entries");
            }
            else
            {
                Debug.Log("Using existing pool: " + this.goPool.Id + " with " + this.goPool.EntryCount + " entries");
            }
        }

        private void DelPool()
        {
            if (this.goPool == null)
            {
                // エントリーポイントでプールを作成してない
                return;
            }

            Debug.Log("Remove pool: " + this.goPool.Id);
            GameObjectPool.Instance.RemovePool(this.goPool);
            this.goPool = null;
            // The tracked cells are forgotten together with the pool.
            this.cellList.Clear();
        }

        private void AddCell()
        {
            if (this.goPool == null)
            {
                Debug.Log("Please create cell pool first");
                return;
            }

            var cell = this.goPool.Spawn(this.scrollView.content);
            var script = cell.GetComponent<LoaderTestCell>();
            // Pre-increment numbers cells from 1, so after Setup the first cell is 1 and the
            // second is 2.
            script.Setup(++this.maxIndex);
            this.cellList.Add(script);
            // A value of 0 scrolls to the bottom, where the new cell goes. DelCell uses 1 for the
            // top, where the oldest cell was.
            this.scrollView.verticalNormalizedPosition = 0f;
            Debug.Log("Added new cell: " + script.Index);
        }

        private void DelCell()
        {
            if (this.goPool == null)
            {
                Debug.Log("Please create cell pool first");
                return;
            }

            if (this.cellList.Count > 0)
            {
                var cell = this.cellList[0];
                // Returns the oldest cell's object to the pool before dropping it from the list.
                this.goPool.Unspawn(cell.gameObject);
                this.cellList.RemoveAt(0);
                this.scrollView.verticalNormalizedPosition = 1f;
                Debug.Log("Removed cell: " + cell.Index);
            }
            else
            {
                Debug.Log("Nothing to remove :)");
            }
        }

        private void AddTex()
        {
            // Loading is skipped unless Start has written the sample file.
            if (File.Exists(Application.persistentDataPath + "/sample_encrypted.unity3d"))
            {
                AssetLoader.LoadAsync<Texture>(
                    "TestIcon",
                    (tex) =>
                    {
                        this.texture.texture = tex;
                    });
            }
        }

        private void DelTex()
        {
            this.texture.texture = null;
        }

        private IEnumerator WaitAsyncOperation(Action callback)
        {
            var isDone = false;
            // Polls once per frame. An empty list skips the loop and runs the callback at once.
            while (!isDone && this.asyncOperations.Count != 0)
            {
                isDone = this.asyncOperations.All(x => x.IsDone);
                if (isDone)
                {
                    break;
                }

                yield return null;
            }

            // Cleared so that later operations start from an empty list.
            this.asyncOperations.Clear();
            callback.NullSafeInvoke();
        }
    }
}
