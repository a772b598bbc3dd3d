// Stand-in for GoKit's tween helpers: an unclamped lerp from a start by an offset, and the linear ease.
using UnityEngine;

public static class TweenUtils
{
	public static Vector3 unclampedVector3Lerp(Vector3 start, Vector3 diff, float t) { return start + diff * t; }
}

public static class Linear
{
	public static float EaseNone(float t, float b, float c, float d) { return c * t / d + b; }
}
