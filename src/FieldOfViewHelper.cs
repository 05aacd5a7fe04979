/*
 * Measures directions around an up axis for the view-sector code. AngleDir gives the side of fwd a
 * direction lies on, ContAngle turns that into a 0–360 angle growing rightward, ContAngle180 into
 * a signed angle with left negative, and Vector3Sorter orders points by ContAngle from the
 * sector's left edge.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FieldOfViewHelper {
	
	/// <summary>
	/// Example: angle 90 sets the base 45 degrees left, so the left edge sorts at 0, straight ahead
	/// at 45 and the right edge at 90.
	/// </summary>
	public class Vector3Sorter : IComparer<Vector3>
	{
		private Vector3 basePosition;
		private Vector3 baseVector;
		private Vector3 baseUp;
		
		public Vector3Sorter(Vector3 position, Vector3 forward, float angle, Vector3 up)
		{
			basePosition = position;
			
			// このままの角度では、扇の座標計算をする際の基準角度が求まらないので、視界の角度の半分、角度をずらす
			Quaternion Q = Quaternion.AngleAxis( -angle*0.5f, up);
			baseVector = Q * forward;
		
			baseUp = up;
		}
		
		public int Compare (Vector3 lhs, Vector3 rhs)
		{
			float lhsAngle = FieldOfViewHelper.ContAngle(baseVector, lhs - basePosition, baseUp);
			float rhsAngle = FieldOfViewHelper.ContAngle(baseVector, rhs - basePosition, baseUp);
			
			int sortAnswer = lhsAngle.CompareTo( rhsAngle );
			return sortAnswer;
		}
	}
	
	
	
	
	public static float ContAngle(Vector3 fwd, Vector3 targetDir, Vector3 up)
	{
		float angle = Vector3.Angle(fwd, targetDir);
		
		// A leftward direction is measured the long way round: 30 degrees left becomes 330.
		if(AngleDir(fwd, targetDir, up) == -1 ) {
			angle = 360 - angle;
			if(angle > 359.98f) {
				angle -= 360;	// 0度は0度に戻す処理
			}
			 
			return angle;
		}
		
		return angle;
	}
	
	public static float ContAngle180(Vector3 fwd, Vector3 targetDir, Vector3 up)
	{
		float angle = Vector3.Angle(fwd, targetDir);
			
		if(AngleDir(fwd, targetDir, up) == -1) {
			angle = 360 - angle;
			if(angle > 359.98f) {
				angle -= 360;	// 0度は0度に戻す処理
			}
			// Example: 30 degrees left becomes 330, then -30.
			if(angle > 180) {
				angle -= 360;	// 180度を超えたら負の角度として扱う
			}
			return angle;
		}
		
		return angle;
	}
	
	public static int AngleDir(Vector3 fwd, Vector3 targetDir, Vector3 up)
	{
		Vector3 right = Vector3.Cross(fwd, targetDir);
		float dir = Vector3.Dot(right, up);
		
		// Positive means targetDir lies right of fwd, negative left, and zero parallel or
		// opposite.
		if(dir>0.0){
			return 1;
		}
		else if (dir<0.0){
			return -1;
		}
		
		return 0;
	}
}
