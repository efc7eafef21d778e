/*
 * Drives a live-selection screen. Setup wires the start button, four difficulty toggles and a
 * display button, builds one cell for each live in the entry point's list that matches
 * SoundManDM.SelectedLiveDifficulty, and scrolls to the stored live. Turning a difficulty toggle
 * on destroys the current cells, passes that difficulty to SoundManDM.Setup, and respawns cells
 * filtered to it. The shared state read here (selected live and difficulty, lag list, seek flag)
 * lives in SoundManDM. BindEntryPoint must run before Setup, because Setup and the toggle handlers
 * read the entry point's LiveList.
 */
using System.Collections.Generic;
using System.Linq;
using Penguin.DM;
using Penguin.Extends;
using UnityEngine.UI;
using UnityEngine;
using LiveDifficulty = Penguin.DM.Dbapi.LiveDifficulty;
using LiveInfo = Penguin.DM.SoundManDM.LiveInfo;

namespace Penguin.LiveTool.SoundManPrepare
{
    public class SoundManPrepare : MonoBehaviour
    {
        #region Fields

        [SerializeField]
        GameObject cellPrefab;
        [SerializeField]
        SimpleButton tagSearchButton;
        [SerializeField]
        Toggle easyToggle;
        [SerializeField]
        Toggle normalToggle;
        [SerializeField]
        Toggle hardToggle;
        [SerializeField]
        Toggle proToggle;
        [SerializeField]
        SimpleButton liveStartButton;
        [SerializeField]
        ScrollRect scroll;
        [SerializeField]
        Transform cellContainer;
        [SerializeField]
        Text liveResult;
        [SerializeField]
        SimpleButton soundManUIButton;

        private EntryPoint entryPoint;
        /// <summary>
        /// Holds the cells from the latest SpawnLiveCell call. Toggle handlers destroy their
        /// GameObjects, and SpawnLiveCell then clears the references.
        /// </summary>
        private List<SoundManLiveMusicSelectCell> cellList = new List<SoundManLiveMusicSelectCell>();

        private int selectedLiveId;

        #endregion

        #region Public Methods

        public void BindEntryPoint(EntryPoint e)
        {
            this.entryPoint = e;
        }

        public void Setup()
        {
            // The scene load waits for FetchPerformanceInfo's callback, and the speed is saved
            // before that fetch starts.
            liveStartButton.AddEvent(Jigbox.Components.InputEventType.OnClick, () =>
            {
                entryPoint.SaveSpeed();
                SoundManDM.FetchPerformanceInfo(() =>
            {
                Penguin.View.Transition.LoadScene(SceneInfo.SoundMan, null);
            });
            });

            easyToggle.onValueChanged.AddListener(CreateToggleEvent(LiveDifficulty.Easy));
            normalToggle.onValueChanged.AddListener(CreateToggleEvent(LiveDifficulty.Normal));
            hardToggle.onValueChanged.AddListener(CreateToggleEvent(LiveDifficulty.Hard));
            proToggle.onValueChanged.AddListener(CreateToggleEvent(LiveDifficulty.Pro));

            // A null or empty list skips both spawning and the scroll adjustment.
            if (this.entryPoint.LiveList != null && this.entryPoint.LiveList.Count > 0)
            {
                var list = this.entryPoint.LiveList.Where(t => t.Difficulty == SoundManDM.SelectedLiveDifficulty).ToList();
                SpawnLiveCell(list);

                // スクロール位置を調整
                int index = 0;
                for(int i = 0 ; i < cellList.Count ; i++)
                {
                    if(cellList[i].Id == SoundManDM.SelectedLiveId)
                    {
                        index = i;
                        break;
                    }
                }
                // Five cells with the match at index 2 give r = 2/4 = 0.5; index 0 gives 1.0 (top)
                // and index 4 gives 0 (bottom). One cell gives 0 and avoids dividing by zero. No
                // match leaves index 0.
                float r = cellList.Count > 1 ? (float)index / (float)(cellList.Count - 1) : 0f;
                scroll.verticalNormalizedPosition = 1.0f - r;
            }

            SetLiveResult();
            // Sets all five display flags to true; nothing here sets them back to false.
            soundManUIButton.AddEvent(Jigbox.Components.InputEventType.OnClick, () =>
            {
                bool b = true;
                SoundManDM.ShowLiveTension = b;
                SoundManDM.ShowABLoop =  b;
                SoundManDM.ShowSeekBar =  b;
                SoundManDM.ShowTimeLag =  b;
                SoundManDM.ShowTime = b;
                return;
            });

            // Runs after the listeners are attached, so setting isOn fires the matching listener
            // and respawns the cells when it changes the toggle's value.
            SeupDifficultyToggle(SoundManDM.SelectedLiveDifficulty);
        }

        #endregion

        #region Private Methods

        private UnityEngine.Events.UnityAction<bool> CreateToggleEvent(LiveDifficulty difficulty)
        {
            return (bool val) =>
            {
                // Only a toggle turning on acts; a toggle turning off does nothing.
                if (val)
                {
                    // Spawnしたボタンを削除
                    foreach (var cell in cellList)
                    {
                        Destroy(cell.gameObject);
                    }
                    
                    SoundManDM.Setup(difficulty);

                    // LiveListから指定の難易度でフィルターをかける
                    var list = this.entryPoint.LiveList.Where(t => t.Difficulty == difficulty).ToList();

                    // ボタンを生成する
                    SpawnLiveCell(list);
                }
            };
        }

        /// <summary>
        /// Gives each cell a click callback that deselects every cell, then selects the cell whose
        /// Id equals SoundManDM.SelectedLiveId, or the first cell if none matches.
        /// </summary>
        private void SpawnLiveCell(IList<LiveInfo> liveList)
        {
            this.cellList.Clear();

            foreach (var info in liveList)
            {
                var cellObject = Instantiate(cellPrefab);
                // Assigning parent keeps the world transform, so scale and local position are
                // reset on the next lines.
                cellObject.transform.parent = cellContainer;
                cellObject.transform.localScale = Vector3.one;
                cellObject.GetComponent<RectTransform>().localPosition = Vector3.zero;
                var cell = cellObject.GetComponent<SoundManLiveMusicSelectCell>();
                cellList.Add(cell);
                cell.BindEntryPoint(this.entryPoint);
                // The int passed to the callback is ignored; the clicked cell is deselected along
                // with every other one.
                cell.Setup(info, (int obj) =>
                {
                    // セルをクリックしたらすべてのセルのDeselectを呼ぶ
                    foreach (var arr in cellList)
                    {
                        arr.DeSelect();
                    }
                });


            }

            if (cellList.Count > 0)
            {
                // 前回のライブ選択情報が残っている場合はそちらを表示する
                var result = cellList.Where(t => t.Id == SoundManDM.SelectedLiveId);
                if (result != null && result.Count() > 0)
                {
                    result.First().Select();
                }
                else
                {
                    cellList.First().Select();
                }
            }
        }

        private void SetLiveResult()
        {
            string txt = string.Empty;
            // A used seek takes priority, so the lag mean is not shown even when LagList has
            // entries.
            if(SoundManDM.DidUseSeek)
            {
                txt = "シーク機能が使用されました";
            }else if(SoundManDM.LagList.Count > 0)
            {
                txt = "ズレ値平均 : " +SoundManDM.GetMean();
            }else
            {
                txt = "ここに前回のライブのリザルトが表示されます";
            }
            liveResult.text = txt;
        }

        /// <summary>
        /// A difficulty other than these four leaves every toggle as it is.
        /// </summary>
        private void SeupDifficultyToggle(LiveDifficulty difficulty)
        {
            if (difficulty == LiveDifficulty.Easy)
            {
                easyToggle.isOn = true;
            }
            else if (difficulty == LiveDifficulty.Normal)
            {
                normalToggle.isOn = true;
            }
            else if (difficulty == LiveDifficulty.Hard)
            {
                hardToggle.isOn = true;
            }
            else if (difficulty == LiveDifficulty.Pro)
            {
                proToggle.isOn = true;
            }
        }

        #endregion
    }
}
