using UnityEngine;

namespace Penguin.View.Shop
{
    /// <summary>
    /// 前払えセル
    /// </summary>
    public class PrePayCell : MonoBehaviour
    {
        /// <summary>
        /// 選択補足用セル
        /// </summary>
        public GameObject SelectedCell;
    }
}
