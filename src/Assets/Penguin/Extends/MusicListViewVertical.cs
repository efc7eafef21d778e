/*
 * A vertical list view for a music list that manages an enlarged selected cell alongside the
 * pooled regular cells. It can loop by making the virtual cell count four blocks of cells and
 * sliding the content one block when it nears either end. Once dragging stops it eases the content
 * to the model's fixed selected position. Layout math lives in MusicListModelVertical, which
 * BatchSerializeField loads from the serialized fields; FillCells runs that first, then creates
 * cells under Content. Each LateUpdate reads ScrollPosition, which applies the loop slide, and
 * syncs the model with UpdateCell and UpdateSelectedCell as callbacks.
 */
using UnityEngine;

namespace Penguin.Extends {
    /// <summary>
    /// Update and SlideContentPosition read the drag state from OperationScrollRect and return
    /// early if ScrollRect is not one.
    /// </summary>
    [RequireComponent(typeof(OperationScrollRect))]
    public class MusicListViewVertical : Jigbox.Components.ListViewVertical {
        [HideInInspector]
        [SerializeField]
        float selectedPosition;

        static readonly Vector2 CellAnchorMin = new Vector2(0.0f, 1.0f);
        static readonly Vector2 CellAnchorMax = new Vector2(1.0f, 1.0f);

        [HideInInspector]
        [SerializeField]
        Jigbox.Padding selectedCellPadding = Jigbox.Padding.zero;

        [HideInInspector]
        [SerializeField]
        float selectedCellSize = Jigbox.Components.ListModelBase.DefaultCellSize;

        [HideInInspector]
        [SerializeField]
        Vector2 selectedCellPivot = Jigbox.Components.ListModelBase.DefaultCellPivot;

        [SerializeField]
        [HideInInspector]
        Jigbox.Delegatable.DelegatableList onUpdateSelectedCellDelegates = new Jigbox.Delegatable.DelegatableList();

        [SerializeField]
        [HideInInspector]
        Jigbox.Delegatable.DelegatableList onUpdateFocusCellDelegates = new Jigbox.Delegatable.DelegatableList();

        [SerializeField]
        [HideInInspector]
        MusicListModelVertical musicModel = new MusicListModelVertical();

        Jigbox.InstanceProvider<GameObject> selectedCellProvider;

        Jigbox.Tween.TweenSingle tween;

        /// <summary>
        /// Cell count of one loop block, or the plain count when not looping; SlideContentPosition
        /// uses it as the slide distance in cells.
        /// </summary>
        int visibledCellCount;

        /// <summary>
        /// 選択中のセルが通常時の何倍の大きさになるか
        /// </summary>
        public float SelectedCellSize {
            get {
                return musicModel.SelectedCellSize;
            }
            set
            {
                // Written to both the model and the serialized field, so a later
                // BatchSerializeField keeps the new value instead of restoring the old one.
                musicModel.SelectedCellSize = selectedCellSize = value;
            }
        }

        /// <summary>
        /// スクロールが有効か
        /// </summary>
        public bool IsScrollEnabled {
            get {
                return ScrollRect.enabled;
            }
            set {
                ScrollRect.enabled = value;
            }
        }

        /// <summary>
        /// Vertical speed above which Update leaves the content to inertia instead of easing it
        /// into place.
        /// </summary>
        static readonly float FitingThreshold = 200;

        /// <summary>
        /// 中央寄せ状態へフィットする動作中か
        /// </summary>
        public bool IsFitting {
            get; private set;
        }

        /// <summary>
        /// セル選択終了イベントのDelegate
        /// </summary>
        public Jigbox.Delegatable.DelegatableList OnUpdateSelectedCellDelegates {
            get {
                return onUpdateSelectedCellDelegates;
            }
        }

        /// <summary>
        /// 選択中のセルがアップデートされたときのイベントのDelegate
        /// </summary>
        public Jigbox.Delegatable.DelegatableList OnUpdateFocusCellDelegates {
            get {
                return onUpdateFocusCellDelegates;
            }
        }

        /// <summary>
        /// 選択セルのプロバイダ
        /// </summary>
        public virtual Jigbox.InstanceProvider<GameObject> SelectedCellProvider {
            get {
                if(selectedCellProvider == null) {
                    selectedCellProvider = new Jigbox.InstanceProvider<GameObject>();
                }
                return selectedCellProvider;
            }
            set {
                selectedCellProvider = value;
            }
        }

        /// <summary>
        /// ループするかどうか
        /// </summary>
        public bool IsLoop { get; set; }

        /// <summary>
        /// 仮想セルの総数
        /// </summary>
        public override int VirtualCellCount {
            get {
                return base.VirtualCellCount;
            }
            set {
                if(IsLoop && value > 0) {
                    var visibleCount = musicModel.VisibleCellCount(true);
                    // The block is the real count when it covers the visible cells, otherwise the
                    // smallest multiple of it that exceeds them. Example: 7 visible and value 3
                    // gives 3 * (7 / 3 + 1) = 9, so 36 virtual cells; 7 visible and value 10 gives
                    // a block of 10 and 40 virtual cells.
                    visibledCellCount = visibleCount > value ? value * (visibleCount / value + 1) : value;
                    base.VirtualCellCount = visibledCellCount * 4;
                } else {
                    base.VirtualCellCount = visibledCellCount = value;
                    // Without looping, scrolling is turned off when there are zero or one cells.
                    ScrollRect.vertical = value > 1;
                }
            }
        }

        /// <summary>
        /// コンテンツの座標
        /// </summary>
        /// <value>The content position.</value>
        public override Vector2 ScrollPosition {
            get {
                // The getter has a side effect: the loop slide runs on every read, so LateUpdate's
                // sync sees the content position after wrapping.
                SlideContentPosition();
                return base.ScrollPosition;
            }
        }

        protected override Jigbox.Components.IListLayout Model {
            get {
                return musicModel;
            }
        }

        public override void BatchSerializeField() {
            // The model must receive these values before the viewport size and content size are
            // derived from it below.
            musicModel.SelectedCellPadding = selectedCellPadding;
            musicModel.SelectedCellSize = selectedCellSize;
            musicModel.SelectedCellPivot = selectedCellPivot;
            musicModel.SelectedPosition = selectedPosition;
            Model.CellSize = cellSize;
            Model.CellPivot = cellPivot;
            Model.Spacing = spacing;
            Model.Padding = padding;

            Model.ViewportSize = Viewport.rect.size;
            // One or fewer virtual cells collapse the content to zero size, leaving nothing to
            // scroll.
            Content.sizeDelta = VirtualCellCount > 1? ContentFitSizeDelta : Vector2.zero;

            MoveToOriginPoint();
        }

        public override void RefreshAllCells(bool hasPrefabChanged = false) {
            RefreshAllCells(cellProvider.Generate, selectedCellProvider.Generate, hasPrefabChanged);
        }

        public override void FillCells() {
            FillCells(cellProvider.Generate, selectedCellProvider.Generate);
        }

        public override void RelayoutAllCells() {
            if(Model.ViewportSize.x < 0.0f || Model.ViewportSize.y < 0.0f) {
                return;
            }
            var cells = Model.ManagedCells;
            foreach(var x in cells) {
                UpdateCellTransform(x);
            }
            var selectedCell = musicModel.ManagedSelectedCell;
            if(selectedCell != null) {
                UpdateSelectedCellTransform(selectedCell);
            }
        }

        public override bool CatchUpExistCells(System.Action<UnityEngine.GameObject> errorCallback = null) {
            return false;
        }

        /// <summary>
        /// NOTE: isAnimation is specific processing for GradeResultScene
        /// </summary>
        /// <param name="index">Index.</param>
        public void JumpByIndex(int index, bool isAnimation){
            ScrollRect.StopMovement();
            // The tween duration is 0.1 s per index moved: going from selected index 2 to index 7
            // takes 0.5 s.
            var y = musicModel.FixedSelectedPositionByIndex(index);
            if(!isAnimation){
                Content.anchoredPosition = new Vector2(0, y);
                return;
            }
            // A non-null tween makes Update stop fitting and makes SlideContentPosition skip the
            // loop slide until the tween completes.
            tween = new Jigbox.Tween.TweenSingle();
            tween.EasingWith(Jigbox.Tween.EasingType.EaseOut);
            tween.Begin = Content.anchoredPosition.y;
            tween.Final = y;
            tween.Duration = Mathf.Abs(musicModel.SelectedIndex - index) * 0.1f;
            tween.OnUpdate(x => {
                // Stopping movement on every frame keeps ScrollRect inertia from fighting the
                // tween.
                ScrollRect.StopMovement();
                Content.anchoredPosition = new Vector2(0, x.Value);
            });
            tween.OnComplete(x => {
                tween.Kill();
                // Clearing the field lets Update resume fitting and re-enables the loop slide.
                tween = null;
            });
            tween.Start();
        }

        /// <summary>
        /// WhatsNewListControllerでの呼び出しのため残す
        /// </summary>
        /// <param name="index">Index.</param>
        public override void JumpByIndex(int index) {
            JumpByIndex(index, false);
        }

        protected override void UpdateCell(Jigbox.IndexedRectTransform cell, int index) {
            // Cells at or beyond VirtualCellCount are hidden but stay in the pool for reuse.
            var isAlive = index < VirtualCellCount;
            var oldIndex = cell.Index;
            cell.Index = index;
            UpdateCellTransform(cell);
            var c = cell.RectTransform.gameObject;
            c.SetActive(isAlive);
            // Delegates fire only when a cell moves to a different real index. An index of -1 just
            // resets the cell, so the next real index counts as a change.
            if(isAlive && OnUpdateCellDelegates.Count > 0 && oldIndex != index && index != -1) {
                OnUpdateCellDelegates.Execute(c, index);
            }
        }

        protected override void LateUpdate() {
            musicModel.SyncScrollPosition(
                ScrollPosition,
                UpdateCell,
                UpdateSelectedCell
            );
        }

        void Update() {
            if(VirtualCellCount <= 1) {
                return;
            }
            var operationScrollRect = ScrollRect as OperationScrollRect;
            if(operationScrollRect == null) {
                return;
            }
            // A drag, a fast fling or a running JumpByIndex tween cancels fitting and leaves the
            // position alone.
            if (operationScrollRect.IsDrag || Mathf.Abs(operationScrollRect.velocity.y) > FitingThreshold || tween != null) {
                IsFitting = false;
                return;
            }
            // Once settled, nothing happens until a drag, a fling or a tween clears the flag
            // again.
            if(IsFitting) {
                return;
            }
            var fixedPosition = musicModel.FixedSelectedPosition();
            // Cuts the residual velocity by 90% each frame while easing.
            operationScrollRect.velocity *= 0.1f;

            // Each frame closes 10 * deltaTime of the remaining gap: at 60 fps a 30 px gap gives a
            // 5 px step. When the step drops under 0.1 the content snaps exactly onto the target.
            var dist = (Content.anchoredPosition.y - fixedPosition) * Time.deltaTime * 10f;
            IsFitting = Mathf.Abs(dist) < 0.1f;
            var nextPosition = IsFitting? fixedPosition: Content.anchoredPosition.y - dist;
            Content.anchoredPosition = new Vector2(0f, nextPosition);
            if (IsFitting) {
                operationScrollRect.velocity = Vector2.zero;
                // Because IsFitting short-circuits the following frames, these delegates fire once
                // per arrival.
                if (OnUpdateSelectedCellDelegates.Count > 0 && VirtualCellCount > 0) {
                    OnUpdateSelectedCellDelegates.Execute();
                }
            }
        }

        /// <summary>
        /// ループ時にContentの座標をスライドする
        /// </summary>
        void SlideContentPosition() {
            if(!IsLoop || tween != null) {
                return;
            }
            var operationScrollRect = ScrollRect as OperationScrollRect;
            if(operationScrollRect == null) {
                return;
            }
            var localPos = Content.localPosition;
            // The slide distance is one block in pixels: a block of 9 cells with CellSize 100 and
            // Spacing 10 slides 990.
            var vcc = visibledCellCount * (CellSize + Spacing);
            // When less than one block is scrolled from the top, the content moves one block
            // further along; this is skipped during a drag so the content does not jump under the
            // finger.
            if(!operationScrollRect.IsDrag && localPos.y < vcc){
                localPos.y += vcc;
                Content.localPosition = localPos;
            }
            // This is the same check at the bottom end: preferred height minus scroll position
            // minus viewport height is the distance left before the end.
            if(!operationScrollRect.IsDrag && musicModel.ContentPreferredSize - localPos.y - Viewport.rect.size.y < vcc){
                localPos.y -= vcc;
                Content.localPosition = localPos;
            }
        }

        /// <summary>
        /// 表示可能なセルをすべて更新し、不要なセルを削除する
        /// </summary>
        void RefreshAllCells(System.Func<GameObject> cellProvider, System.Func<GameObject> selectedCellProvider, bool hasPrefabChanged = false) {
            if (hasPrefabChanged) { // 古いセルのプレハブと新しいセルのプレハブが異なる場合は古いセルを消す
                ClearAllCells();
            }
            // The order is reset to origin, create missing cells (which reloads the model), drop
            // extras, then position everything.
            MoveToOriginPoint();
            FillCells(cellProvider, selectedCellProvider);
            RemoveRedundantCells();
            RelayoutAllCells();
            // 表示するすべてのセルを再生成
            foreach (var x in Model.ManagedCells) {
                // Resetting every index to -1 makes the next real index assigned to each cell
                // count as a change, so the update delegates fire for all of them.
                UpdateCell(x, -1);
            }
            var sc = musicModel.ManagedSelectedCell;
            if(sc != null) {
                UpdateSelectedCell(sc, -1);
            }
        }

        void RefreshAllCells(GameObject cellPrefab, GameObject selectedCellPrefab, bool hasPrefabChanged = false) {
            RefreshAllCells(
                () => {
                    return Instantiate(cellPrefab);
                },
                () => {
                    return Instantiate(selectedCellPrefab);
                },
                hasPrefabChanged
            );
        }

        /// <summary>
        /// 表示サイズより十分にセルを生成しておく
        /// </summary>
        void FillCells(System.Func<GameObject> generator, System.Func<GameObject> selectedGenerator) {
            // Runs first so VisibleCellCount reflects the current viewport and sizes. The pool
            // only grows here; surplus cells are removed by RemoveRedundantCells in
            // RefreshAllCells.
            BatchSerializeField();
            var current = Model.ManagedCells.Count;
            var visibleCellCount = Model.VisibleCellCount(true);
            for (int i = current, max = visibleCellCount; i < max; i++) {
                var go = generator();
                var rt = go.transform as RectTransform;
                rt.SetParent(Content, false);
                // New cells start at index -1, so their first real index counts as a change.
                var cell = new Jigbox.IndexedRectTransform(-1, rt);
                musicModel.ManagedCells.Add(cell);
            }
            // A single selected cell is created once and then reused.
            if(musicModel.ManagedSelectedCell == null) {
                var go = selectedGenerator();
                var rt = go.transform as RectTransform;
                rt.SetParent(Content, false);
                musicModel.ManagedSelectedCell = new Jigbox.IndexedRectTransform(-1, rt);
            }
        }

        void FillCells(GameObject cellPrefab, GameObject selectedCellPrefab) {
            FillCells(
                () => {
                    return Instantiate(cellPrefab);
                },
                () => {
                    return Instantiate(selectedCellPrefab);
                }
            );
        }

        /// <summary>
        /// フォーカスされているセルの内容を更新する
        /// </summary>
        void UpdateSelectedCell(Jigbox.IndexedRectTransform cell, int index) {
            UpdateSelectedCellTransform(cell);
            var c = cell.RectTransform.gameObject;
            // Unlike pooled cells, the selected cell is never hidden here.
            c.SetActive(true);
            // The old index is compared before it is overwritten, so focus delegates fire only
            // when the selected cell shows a different item.
            if(OnUpdateFocusCellDelegates.Count > 0 && cell.Index != index && index != -1) {
                OnUpdateFocusCellDelegates.Execute(c, index);
            }
            cell.Index = index;
        }

        void UpdateSelectedCellTransform(Jigbox.IndexedRectTransform cell) {
            var pos = SelectedCellPosition();
            var ssc = musicModel.SelectedCellScale();
            var sz = selectedCellSize * ssc;
            // This works out to width * 0.15 * (1 - scale). With width 1000 and scale 0.6: 1000 -
            // 1000 * 0.94 = 60, so x = -(Left + Right) - 60, and a scale of 1 adds nothing.
            var fixedSize = Viewport.rect.size.x - Viewport.rect.size.x * ((ssc * 0.15f) + 0.85f);
            Vector2 size = new Vector2(-(selectedCellPadding.Left + selectedCellPadding.Right) - fixedSize, sz);
            cell.SetCellTransform(pos, size, selectedCellPivot, CellAnchorMin, CellAnchorMax);
        }

        Vector2 SelectedCellPosition() {
            // Converts the model's distance from the content top into a pivot-relative y: height
            // 2000 with pivot.y 0.5 gives 1000.
            var contentPosition = Content.rect.height * (1 - Content.pivot.y);
            var p = musicModel.SelectedCellPosition();
            // Horizontal shift from uneven padding, weighted by the pivot: Left 20, Right 0 and
            // pivot x 0.5 give 10.
            var marginX = (selectedCellPadding.Left - selectedCellPadding.Right) * selectedCellPivot.x;
            return new Vector2(marginX, -p + contentPosition);
        }
    }
}
