/*
 * Wraps Unity PlayerPrefs and records each key written through its setters in a registry
 * dictionary, which is stored as JSON under UNITY_CACHED_KEY and loaded lazily. Setters and
 * deletions raise a dirty flag. Save writes the registry and flushes PlayerPrefs only while that
 * flag is set. DeleteAllKeyByCached uses the registry to remove only keys written through this
 * class, optionally sparing a whitelist, and then saves.
 */
using System.Collections.Generic;
using MiniJSON;

namespace SelmeVel
{
	public static class LocalStorage
	{
		static string UNITY_CACHED_KEY= "UNITY_CACHED_KEY";
		/// <summary>
		/// Key registry in which each key written through a setter maps to true; it stays null
		/// until CheckCachedKey first loads it.
		/// </summary>
		static Dictionary <string, object >  tempKeySave;

		/// <summary>
		/// Set by every setter and deletion and cleared only by Save; Save does nothing while it is
		/// false.
		/// </summary>
		static bool dirtyFlag;

		public static void DeleteAll()
		{
			dirtyFlag = true;
			// Only PlayerPrefs is wiped; tempKeySave keeps its keys, so the next Save writes the
			// registry back.
			UnityEngine.PlayerPrefs.DeleteAll();
		}
		
		public static void DeleteKey(string key)
		{
			dirtyFlag = true;
			if (UnityEngine.PlayerPrefs.HasKey(key))
			{
				UnityEngine.PlayerPrefs.DeleteKey(key);
			}
		}

		public static float GetFloat(string key, float defaultValue = 0.0f)
		{
			return UnityEngine.PlayerPrefs.GetFloat(key, defaultValue);
		}
		
		public static int GetInt(string key, int defaultValue = 0)
		{
			return UnityEngine.PlayerPrefs.GetInt(key, defaultValue);
		}
		
		public static string GetString(string key, string defaultValue = "")
		{
			return UnityEngine.PlayerPrefs.GetString(key, defaultValue);
		}
		
		public static bool HasKey(string key)
		{
			return UnityEngine.PlayerPrefs.HasKey(key);
		}
		
		public static void SetFloat(string key, float value)
		{
			dirtyFlag = true;
			SaveCachedKey(key);
			UnityEngine.PlayerPrefs.SetFloat(key, value);
		}
		
		public static void SetInt(string key, int value)
		{
			dirtyFlag = true;
			SaveCachedKey(key);
			UnityEngine.PlayerPrefs.SetInt(key, value);
		}
		
		public static void SetString(string key, string value)
		{
			dirtyFlag = true;
			SaveCachedKey(key);
			UnityEngine.PlayerPrefs.SetString(key, value);
		}

		/// <summary>
		///このライブラリがセットしたキャッシュを見る
		//　前提条件：バニラ中に、自分自身が登録していないKeyが登録されることはない
		/// </summary>
		static void CheckCachedKey()
		{
			// Loads only while tempKeySave is null, so after the first call the in-memory copy is
			// used and the stored JSON is not reread.
			if (tempKeySave == null) {

				string savedData = GetString (UNITY_CACHED_KEY);

				if (!string.IsNullOrEmpty (savedData)) {
					tempKeySave = Json.Deserialize (savedData) as Dictionary <string, object>;
				} else {
					tempKeySave = new Dictionary <string, object>();
				}

			}
		}

		/// <summary>
		/// キャッシュから破棄する
		/// </summary>
		/// <param name="keyName">Key name.</param>
		static void DeleteCachedKey(string keyName)
		{
			CheckCachedKey ();
			if (tempKeySave.ContainsKey (keyName)) {
				tempKeySave.Remove (keyName);
			}
		}

		/// <summary>
		/// 上書きセーブしたデータを記録する
		/// </summary>
		/// <param name="keyName">Key name.</param>
		static void SaveCachedKey (string keyName)
		{
			CheckCachedKey ();
			tempKeySave [keyName] = true;
		}

		/// <summary>
		/// ゲームが触ったKeyを全て破棄します
		/// </summary>
		public static void DeleteAllKeyByCached()
		{
			CheckCachedKey ();
			if (tempKeySave.Count > 0) {
				// DeleteKey changes only PlayerPrefs, not tempKeySave, so this loop can enumerate
				// Keys directly.
				foreach (string key in tempKeySave.Keys) {
					DeleteKey (key);
				}

				tempKeySave.Clear ();
			}

			Save ();
		}

        /// <summary>
        /// ゲームが保存したものを削除する
        /// </summary>
        /// <param name="whiteList"></param>
        public static void DeleteAllKeyByCached(List<string> whiteList)
        {
            CheckCachedKey();

            List<string> deleteKeys = new List<string>();
            if (tempKeySave.Count > 0)
            {
                foreach (string key in tempKeySave.Keys)
                {
                    // Example: a registry of a, b and c with whitelist [b] deletes a and c from
                    // PlayerPrefs and from the registry, and keeps b.
                    if (!whiteList.Contains(key))
                    {
                        DeleteKey(key);
                        deleteKeys.Add(key);
                    }
                }
            }


            //KeyはDictionaryのKeysなのでForeachでおこなっているRemoveは不可能。
           foreach( var key in deleteKeys)
            {
                tempKeySave.Remove(key);
            }

            UnityEngine.Debug.Log("reset key is :" + Json.Serialize(tempKeySave));


            Save();
        }

        /// <summary>
        /// セーブキャッシュを同期する
        /// </summary>
        public static void Save()
		{
			if (dirtyFlag) {
				if (tempKeySave != null) {
					// The JSON is built before SetString runs. SetString then records
					// UNITY_CACHED_KEY itself in tempKeySave and raises dirtyFlag, which is
					// cleared two lines below.
					SetString (UNITY_CACHED_KEY, Json.Serialize (tempKeySave));
				}
				UnityEngine.PlayerPrefs.Save ();
				dirtyFlag = false;
			}
		}
	}
}
