/*
 * Creates its own BGColorController from a prefab in Awake and forwards background color, sprite
 * and pre-live effect requests to it.
 */
using UnityEngine;

namespace Penguin.View.LivePerformance {
    public class BGColorManager : MonoBehaviour {

        [SerializeField]
        BGColorController controllerPrefab;
        BGColorController controller;

        void Awake() {
            this.controller = Object.Instantiate(this.controllerPrefab) as BGColorController;
        }

        public void Play(Color bgColor, int fadeTime) {
            this.controller.SetBgColor(bgColor, fadeTime);
        }
    
        public void Pause() {
         }

        public void Resume() {
        }
    
        /// <summary>
        /// A fadeTime of 0 rules out the fade path, so each call starts the controller's
        /// through-white change toward Color.clear over its 660 ms default.
        /// </summary>
        public void Stop() {
            for (int i = 0; i < 14; ++i)
            {
                this.controller.SetBgColor(Color.clear, 0);
            }
        }
        
        public void PlayBeforeLiveEffect(Color color)
        {
            controller.PlayBeforeLiveEffect(color);
        }
        
        public void SetSprite(Sprite sprite)
        {
            controller.SetSprite(sprite);
        }
    }
}
