/*
 * Plays MotionClip animations on numbered layers and, on each Update, writes one blended value per
 * curve path through the ApplyValue callback. CrossFade appends a clip with its start and fade-end
 * times to its layer's list, and RebuildFrameValues then lists every path used by any queued clip.
 * Update first drops motions that a later one has fully faded over, refills frameValues with each
 * path's per-layer motion lists, and then blends and applies them, either through
 * CustomMotionBlendRule or by crossfading one layer's list. Times come from Unity's Time.time, so
 * values follow scaled game time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Penguin.DM;

namespace Penguin.View.Live2D
{
	/// <summary>
	/// モーションコントローラークラス
	/// </summary>
	public class MotionController
	{
		/// <summary>
		/// Snapshot of one queued playback: the clip, its name for duplicate checks, and the
		/// absolute start and fade-end times.
		/// </summary>
		public struct MotionClipInfo
		{
			private string name;
			private MotionClip clip;
			private float startTime;
			private float fadeEndTime;

			public MotionClipInfo( MotionClip clip, float startTime, float fadeTime )
			{
				this.startTime = startTime;
				this.fadeEndTime = startTime + fadeTime;
				this.clip = clip;
				this.name = clip.name;
			}

			public string Name
			{
				get{ return name;}
			}

			public MotionClip Clip
			{
				get{ return clip;}
			}

			public float StartTime
			{
				get{return startTime;}
			}

			public float FadeEndTime
			{
				get{return fadeEndTime;}
			}
		}

		/// <summary>
		/// When set, receives the path, its layer-to-motions map and the current time, and its
		/// result replaces the default crossfade.
		/// </summary>
		public Func<string,Dictionary<int, List<MotionClipInfo>>, float, float> CustomMotionBlendRule;
		public Action<string, float> ApplyValue;

		/// <summary>
		/// Layer numbers in the order they were first used; the loops below walk layers in this
		/// order.
		/// </summary>
		List<int> motionLayerKeys = new List<int>();
		Dictionary<int, List<MotionClipInfo>> motionLayers = new Dictionary<int, List<MotionClipInfo>>();
		List<string> frameValueKeys = new List<string>();
		/// <summary>
		/// Per path, the motions of each layer that touch it; filled by UpdateFrameValue and
		/// emptied per path by ApplyFrameValue, so it holds data only during one Update.
		/// </summary>
		Dictionary<string, Dictionary<int, List<MotionClipInfo>>> frameValues = new Dictionary<string, Dictionary<int,  List<MotionClipInfo>>>();

		private float ElapsedTime
		{
			get{ return Time.time;}
		}

		/// <summary>
		/// モーションを再生する.
		/// </summary>
		/// <param name="clip">モーションデータ.</param>
		/// <param name="layer">レイヤー.</param>
		/// <param name="offsetTime">オフセット経過時間</param>
		public void Play(MotionClip clip, int layer, float offsetTime = 0)
		{
			CrossFade( clip, layer, 0, offsetTime );
		}

		/// <summary>
		/// モーションをクロスフェードで再生する.
		/// </summary>
		/// <param name="clip">モーションデータ.</param>
		/// <param name="layer">レイヤー.</param>
		/// <param name="fadeTime">フェード時間.</param>
		public void CrossFade(MotionClip clip, int layer, float fadeTime, float offsetTime = 0)
		{
			// A positive offsetTime backdates the start so the clip plays as if already that far
			// in: now 10, offset 1 and fade 0.5 give start 9 and fade end 9.5.
			MotionClipInfo motionClipInfo = new MotionClipInfo( clip, ElapsedTime - offsetTime, fadeTime);
			if( !motionLayers.ContainsKey(layer) ) 
			{
				motionLayerKeys.Add(layer);
				motionLayers.Add(layer, new List<MotionClipInfo>());
			}

			// ループモーションがモーションリストに存在しているならスキップ
            if ( motionClipInfo.Clip.IsLoop && motionLayers[layer].Count > 0 )
            {
                // Only the most recent entry is compared, so asking again for a loop that is
                // already last does not restart it, while a different clip queued after it lets it
                // be added again.
                if ( motionLayers[layer][motionLayers[layer].Count -1].Name == motionClipInfo.Name) return;
            }
				
			motionLayers[layer].Add( motionClipInfo );
			// Rebuilt here because UpdateFrameValue indexes frameValues by every path of every
			// queued clip.
			RebuildFrameValues();
		}

		/// <summary>
		/// 再生中の全モーションを停止する.
		/// </summary>
		public void Reset()
		{
			motionLayerKeys.Clear();
			motionLayers.Clear();
			frameValueKeys.Clear();
			frameValues.Clear();
		}

		/// <summary>
		/// 再生中のモーションの値を更新して反映する.
		/// </summary>
		public void Update()
		{
            // Order matters: ApplyFrameValue reads what UpdateFrameValue filled and then clears
            // it.
            UpdateFrameValue();
            ApplyFrameValue();
		}

        #region Private Method

        /// <summary>
        /// 二つのモーションのクロスフェードした値を取得する.
        /// </summary>
        /// <param name="path">パス.</param>
        /// <param name="motionList">モーションリスト.</param>
        /// <param name="elapsedTime">経過時間.</param>
        /// <param name="defaultValue">デフォルト値.</param>
        public float ClossFadeValue(string path, List<MotionClipInfo> motionList, float elapsedTime, float defaultValue = 0) 
		{
			// Blends in list order, oldest first, each motion pulling the running result toward
			// its own value.
			float result = defaultValue;
			for(int i = 0; i < motionList.Count; i ++)
			{
				MotionClipInfo motionInfo = motionList[i];
				float value = motionInfo.Clip.GetValue(path, elapsedTime - motionInfo.StartTime);
				float fadeTime = motionInfo.FadeEndTime - motionInfo.StartTime;
				// フェードイン。待機中は1としておくこと
				float weight = Mathf.Clamp01( (fadeTime > 0)? ((elapsedTime - motionInfo.StartTime) / fadeTime ): ((i == 0 && elapsedTime - motionInfo.StartTime >= 0 )? 1:0));

				// With a fade, the weight is the elapsed fraction of it; previous result 2 and a
				// motion 0.25 s into a 1 s fade with value 6 give Lerp(2, 6, 0.25) = 3. A later
				// entry with no fade gets weight 0 here, but UpdateFrameValue removes the entries
				// before it once it starts, so it becomes first.
				if(weight > 0)
				{
					result = Mathf.Lerp(result, value, weight);
				}

			}

			return result;
		}

		/// <summary>
		/// モーションが持つ全パスを走査し、パスごとのモーション情報のリストを作成する.
		/// </summary>
		private void RebuildFrameValues() 
		{
			// Only the path keys and empty per-path maps are made here; the motion lists are added
			// on each frame.
			this.frameValueKeys.Clear();
			this.frameValues.Clear();
			int layerCnt = motionLayerKeys.Count;
			for ( int i = 0 ; i < layerCnt ; i ++ )
			{
				int key = motionLayerKeys[i];
				List<MotionClipInfo> motionList = motionLayers[key];
				int motionCnt = motionList.Count;
				for(int j = 0; j < motionCnt; j ++)
				{					
					MotionClipInfo motionInfo = motionList[j];
					int pathCnt = motionInfo.Clip.MotionCurveCount;
					for(int pathId = 0; pathId < pathCnt; pathId ++)
					{
						var path = motionInfo.Clip.GetPath(pathId);
						// 存在していなければ作る
						if(!frameValues.ContainsKey(path))
						{
							this.frameValueKeys.Add(path);
							// A path shared by several clips or layers gets one entry, in order of
							// first appearance.
							frameValues[path] = new Dictionary<int, List<MotionClipInfo>>();
						}
					}
				}
			}
		}

		/// <summary>
		/// パスごとにカーブの値を取得し適用する.
		/// </summary>
		private void ApplyFrameValue()
		{
			int cnt = frameValueKeys.Count;
			for(int i = 0; i < cnt; i ++)
			{
				string path = frameValueKeys[i];
				var frameValue = frameValues[path];
				float motionValue = 0;

				if(CustomMotionBlendRule != null)
				{
					motionValue = CustomMotionBlendRule(path, frameValue, ElapsedTime);
				}
				else
				{
					// The default blends only the motion list that the per-path map enumerates
					// last, starting from 0.
					var motionList = frameValue.Values.LastOrDefault();
					motionValue = ClossFadeValue(path, motionList, ElapsedTime);
				}

                ApplyValue.NullSafeInvoke(path, motionValue);
				// Cleared so the next UpdateFrameValue does not append the same motions twice.
				frameValue.Clear();
            }
		}

		/// <summary>
		/// パスごとのフレームバリューを更新する.
		/// </summary>
		private void UpdateFrameValue()
		{
            // 再構築が必要な場合のフラグ
            bool isNeedRebuild = false;

            // 再生範囲外の.フレームバリューを取り除く
            int layerCnt = motionLayerKeys.Count;
            for (int line = 0; line < layerCnt; line++)
            {
                List<MotionClipInfo> motionList = motionLayers[motionLayerKeys[line]];
                // Once the second motion's fade has ended, the first no longer shows in the blend
                // and is dropped; the loop repeats but leaves at least one motion per layer. B
                // queued at 1 with a 0.5 fade removes A at time 1.5.
                while (motionList.Count > 1 && ElapsedTime >= motionList[1].FadeEndTime)
                {
                    motionList.RemoveAt(0);
                    isNeedRebuild = true;
                }
            }

            if ( isNeedRebuild ) RebuildFrameValues();

			for( int line = 0 ; line < layerCnt ; line ++ )
			{
				int motionLayer = motionLayerKeys[line];
				List<MotionClipInfo> motionList = motionLayers[motionLayer];
				int motionCnt = motionList.Count;
				for(int i = 0; i < motionCnt; i ++)
				{					
					MotionClipInfo motionInfo = motionList[i];
					int pathCnt =  motionInfo.Clip.MotionCurveCount;
					for(int pathId = 0; pathId < pathCnt; pathId ++)
					{
						var path =  motionInfo.Clip.GetPath(pathId);
						// frameValues[path] exists because RebuildFrameValues runs after every
						// change to the queued motions.
						if(!frameValues[path].ContainsKey(motionLayer))
						{
							frameValues[path][motionLayer] = new List<MotionClipInfo>();
						}

						frameValues[path][motionLayer].Add(motionInfo);
					}
				}
			}
		}

        #endregion
    }
}
