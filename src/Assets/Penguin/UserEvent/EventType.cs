namespace Penguin.UserEvent
{
    public enum EventType
    {
        /// <summary>
        /// None is 0, which is the value of an unset EventType.
        /// </summary>
        None,

        /// <summary>
        /// ボタンクリックイベント
        /// </summary>
        ButtonClick,
        
        /// <summary>
        /// 画面遷移イベント
        /// </summary>
        Transition,

        /// <summary>
        /// Exceptionイベント(ログに出したいときに使う種別)
        /// </summary>
        Exception,
    }
}
