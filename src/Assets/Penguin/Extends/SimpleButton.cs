/*
 * Button with an optional Text label; SetText does nothing when no label is assigned.
 */
using UnityEngine.UI;

namespace Penguin.Extends
{
    /// <summary>
    /// 宣言的UIボタンクラス
    /// </summary>
    public class SimpleButton : BaseButton
    {
        public Text Text;

        public void SetText(string text)
        {
            if (Text != null)
            {
                Text.text = text;
            }
        }
    }
}
