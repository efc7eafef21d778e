/*
 * Stores animation curves for a Live2D model as serialized per-path key lists and evaluates them
 * by time. SetCurve appends a path and its keys to two parallel lists, OnEnable builds a
 * path-to-index lookup from them, and GetValue maps a time onto the loop or partial-loop window
 * before searching the keys. The search starts at the key index of the matching frame at 30 fps
 * and returns the value of a single key, with no interpolation between keys.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Penguin.View.Live2D
{
	public class MotionClip : ScriptableObject
	{
		static readonly float Fps = 30.0f;
		[SerializeField, HideInInspector]
		bool isLoop = false;
		[SerializeField, HideInInspector]
		bool isPartialLoop = false;
		[SerializeField, HideInInspector]
		float stopTime = 0.0f;
		[SerializeField, HideInInspector]
		float partialLoopStartTime = 0.0f;
		/// <summary>
		/// Parallel to motionCurves: index i of both lists describes the same curve.
		/// </summary>
		[SerializeField, HideInInspector]
		List<string> relativePaths = new List<string>();
		[SerializeField, HideInInspector]
		List<MotionCurve> motionCurves = new List<MotionCurve>();
		/// <summary>
		/// Not serialized and rebuilt in OnEnable, so curves added by SetCurve afterwards are
		/// reachable only by index until the next enable.
		/// </summary>
		Dictionary<string, int> relativePathDict = new Dictionary<string, int>();

		[System.Serializable]
		private class MotionCurve
		{
			[SerializeField, HideInInspector]
			public List<MotionKeyframe> Keys = new List<MotionKeyframe>();

			//キー数をキャッシュする.
			int keyCount;

			/// <summary>
			/// モーションカーブのキー列を指定したコンストラクタ.
			/// </summary>
			/// <param name="keys">動作キー列.</param>
			public MotionCurve(List<MotionKeyframe> keys) 
			{
				this.Keys = keys;
			}

			/// <summary>
			/// Caches Keys.Count on first read; a curve with no keys reads the count again each
			/// time, since 0 fails the check.
			/// </summary>
			public int KeyCount
			{
				get
				{
					if (this.keyCount < 1)
					{
						this.keyCount = Keys.Count;
					}

					return this.keyCount;
				}
			}
		}

		[System.Serializable]
		private class MotionKeyframe
		{
			[SerializeField, HideInInspector]
			private float time;

			[SerializeField, HideInInspector]
			private float value;

			public MotionKeyframe(Keyframe key) 
			{
				this.time = key.time ;
				this.value = key.value;
			}

			public float Time
			{
				get{ return time;}
			}

			public float Value
			{
				get{ return value;}
			}
		}

		public bool IsLoop
        {
			get{ return isLoop;}
		}

		public float StopTime
        {
			get{ return stopTime;}
		}

		public float PartialLoopStartTime
        {
			get{ return partialLoopStartTime;}
		}

		/// <summary>
		/// モーションカーブの数を取得する.
		/// </summary>
		/// <value>モーションカーブ数</value>
		public int MotionCurveCount
		{
			get{ return relativePaths.Count;}
		}

		/// <summary>
		/// パスに対してAnimationCurveを設定する.
		/// </summary>
		/// <param name="relativePath">パス.</param>
		/// <param name="keys">キー列.</param>
		public void SetCurve(string relativePath, Keyframe[] keys)
		{
			relativePaths.Add(relativePath);
			motionCurves.Add(new MotionCurve(keys.Select(x => new MotionKeyframe(x)).ToList()));
		}

		public void SetLoop(bool isLoop)
		{
			this.isLoop = isLoop;
		}

		public void SetStopTime(float stopTime)
		{
			this.stopTime = stopTime;
		}

		public void SetPartialLoop(bool isPartialLoop)
		{
			this.isPartialLoop = isPartialLoop;
		}

		public void SetPartialLoopStartTime( float partialLoopStartTime ) 
		{
			this.partialLoopStartTime = partialLoopStartTime;
		}

		/// <summary>
		/// パスを取得する.
		/// </summary>
		/// <param name="index">インデックス.</param>
		public string GetPath(int index)
		{
			// An index past the end gives an empty string.
			return (MotionCurveCount > index)?relativePaths[index]:string.Empty;
		}

		/// <summary>
		/// キー数を取得する.
		/// </summary>
		/// <param name="index">インデックス.</param>
		public int GetKeyCount(int index)
		{
			return (MotionCurveCount > index)? motionCurves[index].KeyCount : 0;
		}

		/// <summary>
		/// 指定したインデックスの値を取得する.
		/// </summary>
		/// <param name="index">インデックス.</param>
		/// <param name="time">経過時間.</param>
		public float GetValue(int index, float time)
		{
            if ( index < 0 ) return 0;

            // A full loop wraps time by StopTime, e.g. StopTime 2 and time 5 give 1. A partial
            // loop only acts after StopTime and repeats the span from PartialLoopStartTime to
            // StopTime: start 2, stop 5, time 7 gives 2 + (5 % 3) = 4.
            if ( IsLoop && StopTime > 0.0f )
            {
                time %= StopTime;
            }
            else if ( isPartialLoop && time > StopTime && StopTime > PartialLoopStartTime )
            {
                float loopTime = StopTime - PartialLoopStartTime;
                time = PartialLoopStartTime + ((time - PartialLoopStartTime) % loopTime);
            }

            if (MotionCurveCount > index) 
			{
				var curve = motionCurves[index];
				List<MotionKeyframe> keys = curve.Keys;
				int keyCount = curve.KeyCount;
				// A single key makes a constant curve.
				if( keyCount == 1 ) return keys[0].Value;
				// First guess is the key index of the frame at 30 fps, kept within 1..keyCount-1;
				// time 0.5 gives 15.
				int search = Mathf.Clamp (Mathf.CeilToInt(time* Fps), 1 , keyCount -1);
				return SearchValue(keys, time, search, keyCount -1);
			}

			return 0.0f;
		}

		// 二分探索っぽいなにか
		private float SearchValue(List<MotionKeyframe> keys, float time, int index, int max) 
		{
			// Yields the value of the last key whose time is not after the requested time; if key
			// 1 is already after it, key 0's value is returned.
			if( index == 0 || keys[index].Time == time) return keys[index].Value;
			// フレーム以降
			if( keys[index].Time > time ) 
			{
				// 一つ手前が一致
				if(keys[index - 1].Time <= time || index == 1 )
				{
					return keys[index-1].Value;
				}
				// Jumps back by the frame distance from the previous key to the time, but not
				// below index 1; that key lies after the time, so the jump is at least one and
				// next stays below index.
				int next = Mathf.Max(1, index - Mathf.CeilToInt( ((keys[index - 1].Time - time)* Fps) ) );
				if( keys[next].Time < time )
				{
					// If the jump landed before the time, step forward by the frame gap, never
					// reaching index again, and search from there.
					next = Mathf.Min(index - 1 , next + Mathf.CeilToInt( ((time - keys[next].Time)* Fps) ));
				}
				return SearchValue(keys, time, next, max);
			} 
			else 
			{
				// Past the last key, the last key's value holds.
				if( index == max) return keys[index].Value;
				return SearchValue(keys, time, ++index, max);
			}
		}

		/// <summary>
		/// 指定したパスの値を取得する.
		/// </summary>
		/// <returns>The value.</returns>
		/// <param name="path">パス.</param>
		/// <param name="time">経過時間.</param>
		public float GetValue(string path, float time)
		{
			// Unknown paths map to -1, which GetValue turns into 0.
			return GetValue(relativePathDict.ContainsKey(path) ? relativePathDict[path] : -1, time);
		}

		private void OnEnable() 
		{
			this.relativePathDict.Clear();
			for (int i = 0; i < relativePaths.Count; i++)
			{
				// A repeated path makes Add throw, so each path can be set only once per clip.
				this.relativePathDict.Add(relativePaths[i], i);
			}
		}

		private void OnDisable() 
		{
			this.relativePathDict.Clear();
		}
	}
}
