/*
 * Resamples a polyline into a given number of points on a Catmull-Rom curve through the input
 * points, with the same code for Vector3 and Vector2. Interpolate spreads parameters evenly from 0
 * to 1. CalcInterpolatedPoint maps each parameter to the span between two neighbouring input
 * points and a local rate within it. CalcCatmullRom then blends the four points around that span.
 */
using UnityEngine;

// 
// Catmull-Rom 補間方式使用.
//
public class Spline
{
	// Vector3用.
	public static Vector3[] Interpolate( Vector3[] _points , int _ret_num )
	{
		// A null array or a count of 0 returns the input unchanged.
		if( _points == null || _ret_num == 0 ){ return _points; }

		Vector3[] res = new Vector3[_ret_num];
		int divd_num = _ret_num - 1;
		for( int i=0 ; i<_ret_num ; ++i )
		{
			// Sample i of n sits at i/(n-1), so the first and last input points are both hit. With
			// 5 samples the parameters are 0, 0.25, 0.5, 0.75 and 1.
			float rat = (float)i / divd_num;
			res[i] = CalcInterpolatedPoint( _points , rat );
		}
		return res;
	}
	// Catmull-Rom.
	private static Vector3 CalcCatmullRom( float _rate , Vector3 _Point0 , Vector3 _Point1 , Vector3 _Point2 , Vector3 _Point3 )
	{
		float rate1 = _rate;
		float rate2 = rate1  * rate1;
		float rate05 = 0.5f * rate1;
		float rate15 = 1.5f * rate2 * rate1;
		float alpha = rate05 * rate2;
		// The weights reduce to Point1 at rate 0 and to Point2 at rate 1, so the curve passes
		// through every input point.
		return _Point0 * ( - alpha + rate2 - rate05 ) + _Point1 * ( rate15 - 2.5f * rate2 + 1.0f ) + _Point2 * ( - rate15 + 2.0f * rate2 + rate05 ) + _Point3 * ( alpha - rate05 * rate1 );
	}
	// Get interpolated point. 
	private static Vector3 CalcInterpolatedPoint( Vector3[] _points , float _rat )
	{
		int pnt_idx = _points.Length - 1;
		int divd_num = pnt_idx;
		// The span index is kept at most Length-2, so rat 1 evaluates the last span at rate 1.
		// With 4 points and rat 0.5, the base is 1 and rate is 0.5.
		int pnt_base_idx = Mathf.Min( (int)( _rat * divd_num ) , pnt_idx - 1 );
		
		// Neighbour indices are clamped at the ends, so the first span reuses point 0 as its
		// predecessor and the last span reuses the final point as its successor.
		int pp1_idx = Mathf.Clamp( pnt_base_idx - 1 , 0 , pnt_idx );
		int p0_idx = Mathf.Clamp( pnt_base_idx , 0 , pnt_idx );
		int p1_idx = Mathf.Clamp( pnt_base_idx + 1 , 0 , pnt_idx );
		int p2_idx = Mathf.Clamp( pnt_base_idx + 2 , 0 , pnt_idx );
		// With 4 points and rat 0.9, the span is 2 and the rate is (0.9 - 2/3) * 3 = 0.7.
		float rate = Mathf.Min( ( _rat - (float)pnt_base_idx / divd_num ) * divd_num , 1.0f );

		return CalcCatmullRom( rate , _points[pp1_idx] , _points[p0_idx] , _points[p1_idx] , _points[p2_idx] );
	}


	// Vector2用.
	public static Vector2[] Interpolate( Vector2[] _points , int _ret_num )
	{
		if( _points == null || _ret_num == 0 ){ return _points; }

		Vector2[] res = new Vector2[_ret_num];
		int divd_num = _ret_num - 1;
		for( int i=0 ; i<_ret_num ; ++i )
		{
			float rat = (float)i / divd_num;
			res[i] = CalcInterpolatedPoint( _points , rat );
		}
		return res;
	}
	// Catmull-Rom.
	private static Vector2 CalcCatmullRom( float _rate , Vector2 _Point0 , Vector2 _Point1 , Vector2 _Point2 , Vector2 _Point3 )
	{
		float rate1 = _rate;
		float rate2 = rate1  * rate1;
		float rate05 = 0.5f * rate1;
		float rate15 = 1.5f * rate2 * rate1;
		float alpha = rate05 * rate2;
		return _Point0 * ( - alpha + rate2 - rate05 ) + _Point1 * ( rate15 - 2.5f * rate2 + 1.0f ) + _Point2 * ( - rate15 + 2.0f * rate2 + rate05 ) + _Point3 * ( alpha - rate05 * rate1 );
	}
	// Get interpolated point. 
	private static Vector2 CalcInterpolatedPoint( Vector2[] _points , float _rat )
	{
		int pnt_idx = _points.Length - 1;
		int divd_num = pnt_idx;
		int pnt_base_idx = Mathf.Min( (int)( _rat * divd_num ) , pnt_idx - 1 );
		
		int pp1_idx = Mathf.Clamp( pnt_base_idx - 1 , 0 , pnt_idx );
		int p0_idx = Mathf.Clamp( pnt_base_idx , 0 , pnt_idx );
		int p1_idx = Mathf.Clamp( pnt_base_idx + 1 , 0 , pnt_idx );
		int p2_idx = Mathf.Clamp( pnt_base_idx + 2 , 0 , pnt_idx );
		float rate = Mathf.Min( ( _rat - (float)pnt_base_idx / divd_num ) * divd_num , 1.0f );

		return CalcCatmullRom( rate , _points[pp1_idx] , _points[p0_idx] , _points[p1_idx] , _points[p2_idx] );
	}

}
