/*
 * Base class for sub-scenes, with virtual hooks for setup, data load and save, asset download and
 * load, and load or unload events. It also exposes BGM and transition settings and keeps a list of
 * UI transitions. Every default is empty or null, so subclasses override only what they need. On
 * Awake it looks up its SubSceneInfo from the active scene's name and this object's name.
 */
using System.Collections.Generic;
using Penguin.AsyncRunner;
using Penguin.DM;
using Penguin.Loader;
using static Penguin.Loader.PackageManager;
using Penguin.View.Common;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Penguin.View
{
	public abstract class SubSceneBase : ViewBase
	{
		/// <summary>
		/// The list is readonly, but the Transitions getter returns it directly, so callers can
		/// change its contents.
		/// </summary>
		readonly List<UITransitionBase> transitions = new List<UITransitionBase>();

		public List<UITransitionBase> Transitions
		{
			get { return transitions; }
		}

		public SubSceneInfo Info { get; private set; }

		public Texture2D BackgroundImage { get; protected set; }

		public virtual SoundCueInfo SubSceneBgm
		{
			get { return null; }
		}

		public virtual bool DisableBgmUpdate
		{
			get { return false; }
		}

		public virtual string TransitionAssetPath
		{
			get { return AssetPath.DefaultTransitionPath; }
		}

		public virtual bool StopBGMRestarterOnLoad
		{
			get { return true; }
		}

		public virtual void Setup(object param)
		{
			
		}

		/// <summary>
		/// The default returns null, meaning this sub-scene supplies no completer for loading data.
		/// </summary>
		public virtual ICompleter LoadDM()
		{
			return null;
		}

		public virtual ICompleter SaveDM()
		{
			return null;
		}

		public virtual DownloadPackageOperation DownloadAssets()
		{
			return null;
		}

		public virtual IAsyncOperation LoadAssets()
		{
			return null;
		}

		public virtual void OnLoad()
		{
			
		}

		public virtual void OnUnload()
		{
			
		}
		
		public void AddTransitionAnimation(SubSceneUITransition transition)
		{
			// Only SubSceneUITransition can be added or removed through these methods, though the
			// list holds any UITransitionBase.
			transitions.Add(transition);		
		}

		public void RemoveTransitionAnimation(SubSceneUITransition transition)
		{
			transitions.Remove(transition);
		}

		protected override void OnAwake()
		{
			base.OnAwake();
			
			// Info has a private setter and is checked for null, so the lookup happens only once
			// per instance.
			if (Info == null)
			{
				string parentSceneName = SceneManager.GetActiveScene().name;
				// The key is the active scene's name plus this GameObject's name, so renaming the
				// object in the hierarchy makes the lookup fail.
				Info = SubSceneInfo.GetSubSceneInfo(parentSceneName, name);

				PeLogger.Assert(Info != null, string.Format("This SubScene:{0} in Scene: {1} is not defined in SubSceneInfo", name, parentSceneName));
			}
		}
	}
}
