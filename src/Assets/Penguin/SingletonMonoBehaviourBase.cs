/*
 * Keeps one live component per derived type T, found in the scene or created on demand, while a
 * shared list tracks every awakened singleton so DestroyAll can dispose them together. Awake
 * registers the object and claims the static slot if it is empty; a later duplicate is destroyed
 * while the holder is alive. Dispose and application quit release the slot, calling OnFinish
 * first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Penguin
{
	public abstract class SingletonMonoBehaviourBase : MonoBehaviour, IDisposable
	{
		
		private static List<SingletonMonoBehaviourBase> instanceList = new List<SingletonMonoBehaviourBase>();

		protected SingletonMonoBehaviourBase()
		{
		}

		public static void DestroyAll()
		{
			// Destroy is deferred to the end of the frame, so OnDestroy does not shrink the list
			// during this loop; Clear then empties it.
			for (int i = 0; i < instanceList.Count; ++i)
			{
				if (instanceList[i] != null)
				{
					instanceList[i].Dispose();
				}
			}

			instanceList.Clear();
		}

		public virtual void Dispose()
		{
			GameObject.Destroy(gameObject);
		}

		protected void Awake()
		{
			instanceList.Add(this);
		}

		protected void OnDestroy()
		{
			instanceList.Remove(this);
		}
	}

	public abstract class SingletonMonoBehaviour<T> : SingletonMonoBehaviourBase
		where T : SingletonMonoBehaviour<T>
	{

		private static T instance;

		private bool alive = false;
		protected SingletonMonoBehaviour()
		{
		}

		public static T Instance
		{
			get
			{
				// A cached instance already released by EnsureInstanceNull has alive false and is
				// not returned.
				if (instance != null && instance.alive)
				{
					return instance;
				}

				System.Type t = typeof(T);

				T find = GameObject.FindObjectOfType(t) as T;
				if (find != null && find.alive)
				{
					instance = find;
					return instance;
				}

				if (instance == null)
				{
					GameObject obj = new GameObject(t.ToString());
					// AddComponent runs Awake at once, which stores the new component in the slot
					// through Initialize.
					instance = obj.AddComponent<T>();
				}

				if (instance == null)
				{
					PeLogger.Fatal("Fail to create a singleton object of type {0}", t);
				}

				return instance;
			}
		}

		/// <summary>
		/// 画面遷移では消失しないか設定
		/// </summary>
		protected virtual bool DontDestroyOnLoad
		{
			get
			{
				return true;
			}
		}

		public override void Dispose()
		{
			EnsureInstanceNull(this as T);
			base.Dispose();
		}

		protected virtual void OnAwake()
		{
		}

		protected virtual void OnFinish()
		{
		}

		protected void Awake()
		{
			base.Awake();
			Initialize(this as T);
		}

		private static void Initialize(T inst)
		{
			if (instance == null)
			{
				instance = inst;
				instance.alive = true;
				instance.OnAwake();

				if (instance.DontDestroyOnLoad)
				{
					GameObject.DontDestroyOnLoad(inst.gameObject);
				}
			}
			else if (instance.alive)
			{
				if (instance != inst)
				{
					GameObject.Destroy(inst.gameObject);
				}
			}
		}

		private static void EnsureInstanceNull(T inst)
		{
			// Only the object holding the slot clears it, so disposing a rejected duplicate leaves
			// the live instance untouched.
			if (instance == inst)
			{
				instance.OnFinish();
				instance.alive = false;
				instance = null;
			}
		}

		private void OnApplicationQuit()
		{
			EnsureInstanceNull(this as T);
		}
	}
}
