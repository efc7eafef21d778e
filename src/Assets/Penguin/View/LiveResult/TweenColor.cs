using UnityEngine;

namespace Penguin.View.LiveResult
{
    /// <summary>
    /// 付いているGraphicの色をTweenで変えるコンポーネントです(BeginとFinalを決めてTween.Start())
    /// </summary>
    public class TweenColor : MonoBehaviour
    {
        private Jigbox.Tween.TweenColor tween;

        public Jigbox.Tween.TweenColor Tween
        {
            get
            {
                if (tween == null)
                {
                    tween = new Jigbox.Tween.TweenColor(t =>
                    {
                        var graphic = GetComponent<UnityEngine.UI.Graphic>();
                        if (graphic != null)
                        {
                            graphic.color = t.Value;
                        }
                    });
                }
                return tween;
            }
        }
    }
}
