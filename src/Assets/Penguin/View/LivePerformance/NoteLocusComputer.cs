/*
 * Computes, for a given number of note tracks, where each track's notes spawn and where they are
 * tapped, as two points at the same angle on two circles. Awake turns the serialized right and
 * left button angles from degrees into radians, and GetNoteLoci spreads the tracks evenly between
 * those two angles, so it gives correct loci only after Awake has run.
 */
using UnityEngine;

namespace Penguin.View.LivePerformance
{
	public class NoteLocusComputer : MonoBehaviour
	{
		[SerializeField] private Vector2 buttonCenter;
		[SerializeField] private Vector2 noteSpawnCenter;
		[SerializeField] private float noteSpawnRadius;
		[SerializeField] private float noteTapRadius;
		[SerializeField] private float rightButtonDegree;
		[SerializeField] private float leftButtonDegree;

		public Vector2 ButtonCenter {
			get {
				return buttonCenter;
			}
		}

		private float alpha;
		private float beta;


		/// <summary>
		/// Zero or negative counts give an empty array, and a single track sits on the right button
		/// angle alone, which also keeps the step below from dividing by zero.
		/// </summary>
		public NoteLocus[] GetNoteLoci(int numTracks) {
			if(numTracks <= 0) {
				return new NoteLocus[0];
			}
			if(numTracks == 1) {
				var loci1 = new NoteLocus[1];
				var spPoint1 = noteSpawnCenter + ConvertPolar2Cartesian(noteSpawnRadius, alpha);
				var tapPoint1 = buttonCenter + ConvertPolar2Cartesian(noteTapRadius, alpha);
				loci1[0] = new NoteLocus(spPoint1, tapPoint1);
				return loci1;
			}

			// 1トラックあたりの弧度
			// Unit of arc for 1 track
			var deltaTheta = 1.0f / (numTracks - 1);

			var loci = new NoteLocus[numTracks];

			// THETA = 角度をラジアン表記にした値
			// THETA = the amount in radians that corresponds to an angle
			var thetas = new float[numTracks];
			for (int i=0; i < thetas.Length; i++) {
				// For 3 tracks the step is 0.5, so the angles are the right angle, the angle
				// midway between the two, and the left angle.
				thetas [i] = Mathf.Lerp (alpha, beta, deltaTheta * i);
			}
			// Pins the last angle to exactly the left angle rather than trusting the interpolated
			// float.
			thetas [thetas.Length - 1] = beta;
			for(int i=0; i<numTracks; i++) {
				var spPoint = noteSpawnCenter + ConvertPolar2Cartesian(noteSpawnRadius, thetas[i]);
				var tapPoint = buttonCenter + ConvertPolar2Cartesian(noteTapRadius, thetas[i]);
				loci[i] = new NoteLocus(spPoint, tapPoint);
			}

			return loci;
		}

		private static Vector2 ConvertPolar2Cartesian(float r, float theta) {
			var x = r * Mathf.Cos(theta);
			var y = r * Mathf.Sin(theta); 
			return new Vector2(x, y);
		}
		
		void Awake() {
			alpha = Mathf.Deg2Rad * rightButtonDegree;
			beta = Mathf.Deg2Rad * leftButtonDegree;
		}
	}
}
