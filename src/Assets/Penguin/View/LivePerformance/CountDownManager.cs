/*
 * Wraps a countdown controller: the constructor instantiates it from the given prefab and hands it
 * the camera manager, and Play forwards the finish callback to that instance when it exists.
 */
using UnityEngine;

namespace Penguin.View.LivePerformance
{
	public class CountDownManager
	{
		private Player player;
		private CountDownController controller;

		public CountDownManager(Player player, CountDownController controllerPrefab, CameraManager cameraManager)
		{
			this.player = player;
			this.controller = Object.Instantiate(controllerPrefab);
			this.controller.CameraManager = cameraManager;
		}

		public void Play(System.Action onFinished)
		{
			if (this.controller != null) {
				this.controller.Play(onFinished);
			}
		}
	}
}
