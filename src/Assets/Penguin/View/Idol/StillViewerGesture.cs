/*
 * Tells taps apart from horizontal swipes on the still viewer, using Unity's pointer events, and
 * passes them to the handlers given to SetGestureHandler. OnBeginDrag records the start point.
 * OnEndDrag reports a swipe when the pointer has moved at least 10 pixels. OnPointerClick drops a
 * single click when a drag in progress has already moved that far.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Penguin.View.Idol
{
	/// <summary>
	/// 静止画ビューワーのジェスチャーイベントリスナーコンポーネント
	/// </summary>
	public class StillViewerGesture : ViewBase, IPointerClickHandler,
	IBeginDragHandler, IInitializePotentialDragHandler, IDragHandler, IEndDragHandler
	{
		#region 定数
		/// <summary>スワイプとみなす移動距離の二乗</summary>
		private static readonly float IgnoreDragEventDistanceSqr = 100;
		#endregion
		#region 変数
		/// <summary>タップされた際のコールバック</summary>
		private Action onClick = null;
		/// <summary>スワイプされた際のコールバック</summary>
		private Action<bool> onSwipe = null;
		/// <summary>スワイプ開始が行われたか</summary>
		private bool isStartDrag = false;
		/// <summary>ドラッグ開始点</summary>
		private Vector2 dragStartPosition;
		#endregion
		#region 公開メソッド
		/// <summary>
		/// ジェスチャイベントのリスナーをセットする
		/// </summary>
		/// <param name="onClick">クリックのハンドラ</param>
		/// <param name="onSwipe">スワイプのハンドラ</param>
		public void SetGestureHandler(Action onClick, Action<bool> onSwipe)
		{
			this.onClick = onClick;
			this.onSwipe = onSwipe;
		}
		#endregion

		#region 公開オーバーライドメソッド
		/// <summary>
		/// クリックした際のハンドラー
		/// </summary>
		/// <param name="eventData">イベント情報</param>
		public void OnPointerClick(PointerEventData eventData)
		{
			// Click回数が1回だけでない
			// or Clickハンドラが設定されていない
			// ならば無視する
			if (eventData.clickCount != 1 || onClick == null)
			{ return; }

			// スワイプ入力だと判断して無視する
			if (isStartDrag &&
				Vector2.SqrMagnitude(eventData.position - dragStartPosition)
				>= IgnoreDragEventDistanceSqr)
			{ return; }

			onClick.NullSafeInvoke();
		}
		/// <summary>
		/// ドラッグを開始された際に呼び出されます。
		/// </summary>
		/// <param name="eventData">ドラッグのポインタイベント情報</param>
		public void OnBeginDrag(PointerEventData eventData)
		{
			isStartDrag = true;
			dragStartPosition = eventData.position;
		}
		/// <summary>
		/// Left empty. Unity sends begin and end drag events to the object that handles
		/// IDragHandler, so this method is what lets OnBeginDrag and OnEndDrag run here.
		/// </summary>
		public void OnDrag(PointerEventData eventData) { }
		/// <summary>
		/// ドラッグを終了された際に呼び出されます
		/// </summary>
		/// <param name="eventData">ドラッグのポインタイベント情報</param>
		public void OnEndDrag(PointerEventData eventData)
		{
			// Returns without a swipe if no drag was begun. The flag is cleared before the
			// distance check, so a short drag also resets it.
			if (!isStartDrag) { return; }
			isStartDrag = false;
			// 移動距離が短ければスワイプとみなさない
			if (Vector2.SqrMagnitude(eventData.position - dragStartPosition)
				< IgnoreDragEventDistanceSqr)
			{ return; }
			// Passes true when the pointer ended to the right of its start. For example, a start
			// at x 100 and an end at x 50 with the same y give a squared distance of 2500, so
			// onSwipe receives false.
			onSwipe.NullSafeInvoke(dragStartPosition.x < eventData.position.x);
		}
		public void OnInitializePotentialDrag(PointerEventData eventData) { }
		#endregion
	}
}
