/*
 * Shows a sequence of requests one step at a time, each as an image, a movie or a caption-only
 * message, inside a common dialog. Callers build a parameter with CreateParameter, and Setup
 * copies the list and close callback from it. LoadAssets fetches sprites for image requests, and
 * OnOpen fills a queue and shows its head. Title, button texts and attribute flags are read from
 * the queue head, so they change as it advances. Each Yes press reports the step index through the
 * dialog callback, then shows the next request or, on the last one, closes or navigates to a sub
 * scene.
 */
using Jigbox.Components;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using Jigbox.SceneTransition;
using CriMana;
using Penguin.Loader;
using Penguin.View.Home;
using Penguin.View.Common;
using Penguin.View.Common.Dialog;

namespace Penguin.View
{
	public class ImageDialogItem : CommonDialogItemBase
	{
		[SerializeField] private RectTransform movieContainer = null;
		[SerializeField] private RectTransform imageContainer = null;
		[SerializeField] private CriManaMovieControllerForUI movieController = null;
		[SerializeField] private Image image = null;
		[SerializeField] private TextView caption = null;

		/// <summary>
		/// Key under which OnYes stores the zero-based index of the step being confirmed in
		/// Parameter.
		/// </summary>
		public static readonly string CurrentStepKey = "CurrentStepKey";
		private static readonly string ImageDialogRequestListKey = "ImageDialogRequestListKey";
		private static readonly string OnCloseActionKey = "OnCloseActionKey";
		/// <summary>
		/// Every image or movie is drawn at this height, with its width taken from its own aspect
		/// ratio.
		/// </summary>
		private static readonly float ImageHeight = 350f;

		/// <summary>
		/// With a title, media shifts down by this much and shrinks to 1 - 30/350, about 0.914
		/// scale.
		/// </summary>
		private static readonly float TitleOffsetHeight = 30f;

		private static readonly float DialogDefaultHeight = 560f;
		private static readonly float DialogMessageHeightOffset = 200f;
		private static readonly Vector3 ContainerPosition = new Vector3(0f, -10f, 0f);


		/// <summary>
		/// The array keeps every request for LoadAssets and for Attribute before the queue exists,
		/// while the queue is consumed as the user advances.
		/// </summary>
		private ImageDialogRequest[] requests;
		private Queue<ImageDialogRequest> requestQueue;
		/// <summary>
		/// Total request count, used with the queue's remaining count to derive the current step
		/// index.
		/// </summary>
		private int numAllRequests;

		private System.Action onClose;

		public override CommonDialog.DialogAttribute Attribute
		{
			get
			{
				var att = CommonDialog.DialogAttribute.YesButton;
				// Before OnOpen builds the queue, the flags come from the first request.
				var targetReq = requestQueue != null && requestQueue.Count > 0 ? requestQueue.Peek() : requests[0];
				if (targetReq == null) return att;
				if (!targetReq.HasTitle) att |= CommonDialog.DialogAttribute.WhiteFrame;
				// Movies get the medium width and non-beginner images the large one, while
				// beginner-mission requests get neither flag.
				if (targetReq.IsMovie) att |= CommonDialog.DialogAttribute.HorizonMedium;
				else if (!targetReq.IsBeginnerMission)
				{
					att |= CommonDialog.DialogAttribute.HorizonLarge;
				}
				if (!string.IsNullOrEmpty(targetReq.NoButtonText)) att |= CommonDialog.DialogAttribute.NoButton;
				return att;
			}
		}

		public override string Title
		{
			get
			{
				// Falls back to an empty string when there is no queue or the head request has no
				// title, and the two button text properties below behave the same way.
				if (requestQueue != null && requestQueue.Count > 0)
				{
					var req = requestQueue.Peek();
					if (!string.IsNullOrEmpty(req.DialogTitle)) return req.DialogTitle;
				}
				return string.Empty;
			}
		}

		public override string YesButtonText
		{
			get
			{
				if (requestQueue != null && requestQueue.Count > 0)
				{
					var req = requestQueue.Peek();
					if (!string.IsNullOrEmpty(req.YesButtonText)) return req.YesButtonText;
				}
				return string.Empty;
			}
		}

		public override string NoButtonText
		{
			get
			{
				if (requestQueue != null && requestQueue.Count > 0)
				{
					var req = requestQueue.Peek();
					if (!string.IsNullOrEmpty(req.NoButtonText)) return req.NoButtonText;
				}
				return string.Empty;
			}
		}

		/// <summary>
		/// onClose may be left null because OnClose invokes it with NullSafeInvoke.
		/// </summary>
		public static Jackpot.IMemory CreateParameter(IList<ImageDialogRequest> imageDialogItemRequestList, System.Action onClose = null)
		{
			var memory = new Jackpot.Memory();
			memory.Set(ImageDialogRequestListKey, imageDialogItemRequestList);
			memory.Set(OnCloseActionKey, onClose);
			return memory;
		}

		public override void Setup(Jackpot.IMemory parameter)
		{
			this.requests = parameter.Get<IList<ImageDialogRequest>>(ImageDialogRequestListKey).ToArray();
			this.onClose = parameter.Get<System.Action>(OnCloseActionKey);
			// A fresh Parameter is created here, and OnYes writes the step index into it.
			Parameter = new Jackpot.Memory();
		}

		public override void OnOpen()
		{
			base.OnOpen();
			// The queue is rebuilt from the array on every open, so reopening starts again from
			// the first request.
			this.requestQueue = new Queue<ImageDialogRequest>(this.requests);
			this.numAllRequests = this.requestQueue.Count;
			// With no requests the dialog closes at once, and nothing is shown.
			if (this.requestQueue.Count <= 0)
			{
				this.DialogBase.Close();
				return;
			}
			this.ProcessRequest(this.requestQueue.Peek());
		}

		public override void OnYes()
		{
			// Step index is total minus remaining; with 3 requests, the first Yes reports 0 and
			// the last reports 2, because the last request is never dequeued.
			Parameter.Set<int>(CurrentStepKey, this.numAllRequests - this.requestQueue.Count);
			DialogBase.Callback.NullSafeInvoke(CommonDialog.ButtonType.Yes, Parameter);
			// The final request stays in the queue, so Peek stays valid for the properties and
			// layout code while the dialog closes or navigates.
			if (this.requestQueue.Count == 1)
			{
				var req = this.requestQueue.Peek();
				if (!string.IsNullOrEmpty(req.ToSubSceneName))
				{
					// "PresentBox" opens the present box dialog instead of a scene, and when Home
					// is the active sub scene its notifications are refreshed from that dialog's
					// callback.
					if (req.ToSubSceneName == "PresentBox")
					{
						var homeSubscene = ViewUtility.GetCurrentEntryPoint().SubSceneController.GetActiveSubScene() as Home.Home;
						if (homeSubscene != null)
						{
							CommonDialog.SuspendOrOpen(AssetPath.PresentBoxDialogItemPath, (b, p) => { homeSubscene.RefreshNotifications(null); });
							DialogBase.Close();
						}
						else
						{
							CommonDialog.SuspendOrOpen(AssetPath.PresentBoxDialogItemPath);
							DialogBase.Close();
						}
					}
					else
					{
						// Any other target closes all dialogs, then loads the sub scene in place
						// if it belongs to the current scene, or transitions to its scene
						// otherwise.
						Penguin.View.Common.Dialog.Base.CloseAll();
						var subSceneInfo = SubSceneInfo.GetSubSceneInfo(req.ToSubSceneName);
						if (subSceneInfo.SceneName == StackableSceneManager.Instance.CurrentSceneName)
						{
							ViewUtility.GetCurrentEntryPoint().LoadSubScene(subSceneInfo, req.ToSubSceneParam);
						}
						else
						{
							Transition.LoadScene(subSceneInfo, req.ToSubSceneParam);
						}
					}
				}
				else
				{
					this.DialogBase.Close();
				}
			}
			else
			{
				// A count above one guarantees that a next request exists after dequeuing.
				this.requestQueue.Dequeue();
				this.ProcessRequest(this.requestQueue.Peek());
			}
		}

		public override void OnClose()
		{
			this.onClose.NullSafeInvoke();
			base.OnClose();
		}

		public override IAsyncOperation LoadAssets()
		{
			List<IAsyncOperation> operations = new List<IAsyncOperation>();
			for (int i = 0; i < this.requests.Length; i++)
			{
				var req = this.requests[i];
				
				// Requests with no path, movies (which the player loads by path) and requests
				// whose sprite is already set are skipped, so repeated loads do not fetch again.
				if(string.IsNullOrEmpty(req.AssetPath) || req.IsMovie || req.Sprite != null) continue;
				
				operations.Add(AssetLoader.LoadAsync<Sprite>(req.AssetPath, sprite =>
				{
					// The sprite is written into the shared request object, which ProcessRequest
					// later reads.
					req.Sprite = sprite;
				}));
			}
			return new MixedAsyncOperation(operations.ToArray());
		}

		private void ProcessRequest(ImageDialogRequest req)
		{
			caption.gameObject.SetActive(!string.IsNullOrEmpty(req.Caption));
			if(!string.IsNullOrEmpty(req.Caption)){
				this.caption.Text = req.Caption;
			}

			// Three layouts: movie, loaded sprite, or caption only, where height is the caption's
			// preferred height plus 200 (a 120-high caption gives 320).
			if (req.IsMovie)
			{
				var trans = this.transform as RectTransform;
				trans.sizeDelta = new Vector2(trans.sizeDelta.x, DialogDefaultHeight);

				this.StartCoroutine(this.PlayMovie(req.AssetPath, req.IsLoop));
				this.imageContainer.gameObject.SetActive(false);
				this.movieContainer.gameObject.SetActive(true);
			}
			else if (req.Sprite != null)
			{
				var trans = this.transform as RectTransform;
				trans.sizeDelta = new Vector2(trans.sizeDelta.x, DialogDefaultHeight);

				// Stops any movie left over from a previous step before the sprite is shown.
				this.StopMovie();
				this.PlaySprite(req.Sprite);
				this.imageContainer.gameObject.SetActive(true);
				this.movieContainer.gameObject.SetActive(false);
			}
			else
			{
				var trans = this.transform as RectTransform;
				trans.sizeDelta = new Vector2(trans.sizeDelta.x, this.caption.GetPreferredHeight() + DialogMessageHeightOffset);
				this.imageContainer.gameObject.SetActive(false);
				this.movieContainer.gameObject.SetActive(false);
			}

			this.RebuildCommonParts();
		}
		
		private System.Collections.IEnumerator PlayMovie(string moviePath, bool loop)
		{
			// Stops the player and waits frame by frame until it reports Stop before a new file is
			// set.
			this.movieController.player.Stop();
			
			while (this.movieController.player.status != Player.Status.Stop)
				yield return null;

			this.movieController.player.SetFile(null, PackageManager.GetMoviePath(moviePath), Player.SetMode.New);
			this.movieController.player.Start();
			// Waits until movie info is available, since the aspect ratio below needs its width
			// and height.
			while (this.movieController.player.movieInfo == null)
				yield return null;		
			this.movieController.player.Loop(loop);

			// 動画のアスペクト比に合わせて動画コンテナのサイズ更新
			float aspectRatio = (float)(this.movieController.player.movieInfo.width) / this.movieController.player.movieInfo.height;
			RectTransform rect = this.movieController.GetComponent<RectTransform>();
			rect.sizeDelta = new Vector2(ImageHeight * aspectRatio, ImageHeight);
			Vector3 baseScale;
			if (requestQueue.Peek().HasTitle)
			{
				movieContainer.anchoredPosition = ContainerPosition + TitleOffsetHeight * Vector3.down;
				baseScale = (1f - TitleOffsetHeight / ImageHeight) * Vector3.one;
			}
			else
			{
				movieContainer.anchoredPosition = ContainerPosition;
				baseScale = Vector3.one;
			}

			float textHeight = this.caption.GetPreferredHeight();
			// Shrinks media as the caption grows past one line: with a container height of 400, a
			// caption of 72 and a font size of 24, the scale is (400 - 48) / 400 = 0.88 times the
			// base.
			movieContainer.localScale = baseScale * ((imageContainer.sizeDelta.y - (textHeight - this.caption.FontSize)) / imageContainer.sizeDelta.y);
		}
		private void StopMovie()
		{
			// The player is stopped only if it is not already stopped, then the controller itself
			// is stopped.
			if(this.movieController.player.status != Player.Status.Stop)
				this.movieController.player.Stop();
			this.movieController.Stop();
		}

		private void PlaySprite(Sprite sprite)
		{
			this.image.sprite = sprite;
			// A 200 by 100 sprite gives a ratio of 2, so the image is sized 700 by 350.
			var ratio = sprite.rect.width / sprite.rect.height;
			this.image.rectTransform.sizeDelta = new Vector2(ImageHeight * ratio, ImageHeight);

			Vector3 baseScale;
			if (requestQueue.Peek().HasTitle)
			{
				imageContainer.anchoredPosition = ContainerPosition + TitleOffsetHeight * Vector3.down;
				baseScale = (1f - TitleOffsetHeight / ImageHeight) * Vector3.one;
			}
			else
			{
				imageContainer.anchoredPosition = ContainerPosition;
				baseScale = Vector3.one;
			}

			float textHeight = this.caption.GetPreferredHeight();
			imageContainer.localScale = baseScale * ((imageContainer.sizeDelta.y - (textHeight - this.caption.FontSize)) / imageContainer.sizeDelta.y);
		}
	}
}
