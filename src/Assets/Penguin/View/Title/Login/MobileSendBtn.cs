/*
 * Turns a SimpleButton into a resend control with a 60-second lockout. StartBan disables the
 * button, and Update counts the time down by frame time and rewrites the label each frame. When
 * the time runs out the button is enabled again. Enabling the GameObject also calls StartBan, so
 * the button starts locked whenever its panel appears.
 */
using Penguin.Extends;
using UnityEngine;
using UnityEngine.UI;
using Penguin.DM;
using Penguin.DM.Dbapi;

namespace Penguin.View.Title.Login
{
    public class MobileSendBtn : MonoBehaviour
    {
        private const float DurTime = 60;
        [SerializeField]
        private LocalizedText buttonText;
        private SimpleButton button;
        private TextStyle textStyle;

        private float currentTime;
        /// <summary>
        /// Once this goes false Update does nothing, so the label keeps the last text written.
        /// </summary>
        bool isInBan;

        void Awake()
        {
            button = GetComponent<SimpleButton>();
            textStyle = buttonText.GetComponent<TextStyle>();
        }

        void OnEnable()
        {
            StartBan();
        }

        public void StartBan()
        {
            button.enabled = false;
            currentTime = DurTime;
            isInBan = true;
        }

        void Update()
        {
            if (isInBan)
            {
                currentTime -= Time.deltaTime;
                // The button re-enables only after the time drops below zero; the clamp to 0 lets
                // the UpdateWord call below write the final send label.
                if (currentTime<0)
                {
                    currentTime = 0;
                    isInBan = false;
                    button.enabled = true;
                }
                UpdateWord();
            }
        }

        void UpdateWord()
        {
            // With 59.7 seconds left the label shows 59 in the grey resend format; from 0.99 down
            // it already shows the send label in the other color, though the button stays disabled
            // until the time passes zero.
            if (currentTime >= 1)
            {
                buttonText.text = string.Format("重发({0})", Mathf.Floor(currentTime));
                textStyle.FontColor = TextStyle.FontColorType.RGB7E7E7E;
            }
            else
            {
                buttonText.text = "发 送";
                textStyle.FontColor = TextStyle.FontColorType.RGB006699;
            }
        }


    }
}
