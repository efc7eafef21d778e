/*
 * Wraps each list item as a scroll-cell adaptor that holds its index, value and optional keyed
 * parameters. It routes click, long-press and refresh events to handlers shared by all cells and
 * given at creation, plus per-cell actions set later. Every event is dropped until
 * SetCellEventEnabled(true) is called.
 */
using System.Collections.Generic;
using Jackpot;
using Penguin.Extends;

namespace Penguin.View.Common.Scroll {
  public class CellAdaptor<T> : IAdaptor {
    public int Index { get; private set; }
    public T ValueObject { get; private set; }
    public IMemory Param { get; private set; }

    /// <summary>
    /// A null rule means never grayed out; otherwise the rule runs on each read, so the result
    /// follows the current ValueObject.
    /// </summary>
    public bool GrayOut {
      get {
        if (defaultGrayOutRule == null) { 
          return false;
        }
        return defaultGrayOutRule(this);
      }
    }

    protected CellAdaptor(int index, T valueObject, System.Action<IAdaptor> onClick, System.Action<IAdaptor> onRefresh, System.Action<IAdaptor> onLongPress, System.Func<IAdaptor, bool> grayOutRule) {
      Index              = index;
      ValueObject        = valueObject;
      Param              = null;
      defaultGrayOutRule = grayOutRule;
      defaultClickEvent  = onClick;
      defaultLongPressEvent = onLongPress;
      defaultRefreshEvent = onRefresh;
      eventEnabled       = false;
    }

    /// <summary>
    /// A null list yields an empty list; each adaptor gets its position as Index, e.g. the third
    /// item gets Index 2, and every adaptor gets the same handlers.
    /// </summary>
    public static IList<CellAdaptor<T>> CreateAdaptorList(IList<T> list, System.Action<IAdaptor> onClick = null, System.Action<IAdaptor> onRefresh = null, System.Action<IAdaptor> onLongPress = null, System.Func<IAdaptor, bool> grayOutRule = null) {
      List<CellAdaptor<T>> adaptorList = new List<CellAdaptor<T>>();

      if (list != null) {
        for (int i = 0; i < list.Count; i++) {
          adaptorList.Add(new CellAdaptor<T>(i, list[i], onClick, onRefresh, onLongPress, grayOutRule));
        }
      }

      return adaptorList;
    }

    /// <summary>
    /// The refresh handlers run only while events are enabled; otherwise the value changes with no
    /// notification.
    /// </summary>
    public void UpdateValueObject(T vo) {
      this.ValueObject = vo;
      InvokeRefreshEvent();
    }

    public void SetCellEventEnabled(bool b) {
      eventEnabled = b;
    }

    /// <summary>
    /// Runs the shared handler with this adaptor first, then the per-cell action from
    /// UpdateCellClickEvent.
    /// </summary>
    public void InvokeClickEvent() {
      if (eventEnabled == false) {
        return;
      }
      if (defaultClickEvent != null) {
        defaultClickEvent.NullSafeInvoke(this);
      }
      if (clickEvent != null) {
        clickEvent.NullSafeInvoke();
      }
    }

    public void InvokeLongPressEvent() {
      if (eventEnabled == false) {
        return;
      }
      if (defaultLongPressEvent != null) {
        defaultLongPressEvent.NullSafeInvoke(this);
      }
    }

    public void InvokeRefreshEvent() {
      if (eventEnabled == false) {
        return;
      }
      if (defaultRefreshEvent != null) {
        defaultRefreshEvent.NullSafeInvoke(this);
      }
      if (refreshEvent != null) {
        refreshEvent.NullSafeInvoke();
      }
    }

    public void UpdateCellClickEvent(System.Action onClick) {
      clickEvent = onClick;
    }

    public void UpdateCellRefreshEvent(System.Action onRefresh) {
      refreshEvent = onRefresh;
    }

    /// <summary>
    /// The parameter store is created on first use, so Param stays null for cells that never
    /// received a parameter.
    /// </summary>
    public void AddParameter<TParam>(string key, TParam value) {
      if (Param == null) {
        Param = new Memory();
      }

      Param.Set(key, value);
    }

    private System.Func<IAdaptor, bool> defaultGrayOutRule;
    private System.Action<IAdaptor>     defaultClickEvent;
    private System.Action<IAdaptor>     defaultLongPressEvent;
    private System.Action<IAdaptor>     defaultRefreshEvent;
    private System.Action               clickEvent;
    private System.Action               refreshEvent;
    private bool                        eventEnabled;
  }
}
