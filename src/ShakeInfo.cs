/*
 * Holds one shake's direction, duration and strength. offset scales the direction by magnitude
 * with z left at zero.
 */
using UnityEngine;

public struct ShakeInfo
{
	public Vector2 direction;

	public float magnitude;

	public float time;

	public ShakeInfo(Vector2 dir, float time, float magnitude)
	{
		direction = dir;
		this.time = time;
		this.magnitude = magnitude;
	}

	public Vector3 offset
	{
		get
		{
			var x = direction.x * magnitude;
			var y = direction.y * magnitude;
			return new Vector3(x, y, 0);
		}
	}
}
