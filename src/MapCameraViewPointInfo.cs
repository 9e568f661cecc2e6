/*
 * Describes one timed camera move toward a target position, and optionally toward a target
 * orthographic size. Trigger records where the camera starts and resets the clock, so it must run
 * before the first Update. Each Update advances the clock, eases the progress and sets the camera
 * from it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class MapCameraViewPointInfo {
	public delegate float TimeFunc(float time);
	private Vector3 _target;
	private float _targetOrthographicSize;
	/// <summary>
	/// Duration of the move in seconds; Update divides by it.
	/// </summary>
	private float _timeLength;//秒
	private float _timeCount;//秒
	private TimeFunc _timeFunc;
	private Vector3 _start;
	private float _startOrthographicSize;
	private Queue<MapCameraViewPointInfo> _viewInfo = new Queue<MapCameraViewPointInfo>();
	public MapCameraViewPointInfo(Vector3 target,float targetOrthographicSize,float timeLength,TimeFunc timeFunc)
	{
		_target = target;
		_targetOrthographicSize = targetOrthographicSize;
		_timeLength = timeLength;
		_timeFunc = timeFunc;
	}
	/// <summary>
	/// Gives the remaining seconds, or -1 when the duration is not positive or has run out; for
	/// example, a length of 2 with 0.5 elapsed gives 1.5.
	/// </summary>
	public float NeedTime()
	{
		if (_timeLength>0 && _timeCount<=_timeLength) {
			return _timeLength - _timeCount;
		}
		return -1;
	}
	public void Trigger(MapCamera mapCamera)
	{
		_start = mapCamera.transform.localPosition;
		_startOrthographicSize = mapCamera.orthographicSize;
		_timeCount = 0;
	}
	public void Update(MapCamera mapCamera,float delt)
	{
		_timeCount += delt;
		// Mathf.Lerp clamps the ratio to 0..1, so a frame that passes the end leaves the camera
		// exactly at the target.
		float rate = Mathf.Lerp(0, 1, _timeCount / _timeLength);
		if (_timeFunc != null) {
			rate = _timeFunc(rate);
		}
		mapCamera.transform.localPosition = Vector3.Lerp (_start, _target, rate);
		// A target size of zero or less leaves the camera's zoom untouched.
		if (_targetOrthographicSize > 0) {
			mapCamera.orthographicSize = Mathf.Lerp (_startOrthographicSize, _targetOrthographicSize, rate);
		}
	}
	public Vector3 Target
	{
		get { return _target; }
	}
}
