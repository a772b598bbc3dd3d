// Stand-in for NGUI's tweeners: a UITweener runs from 0 to 1 over its duration in simulated time, then
// disables itself; TweenPosition moves its object; ActiveAnimation hands the clip to the Animation placeholder.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public float duration = 1f;
	float mFactor;

	void Update()
	{
		// Always linear and played once, unlike NGUI, whose tweeners also have curves, delays and
		// loop styles.
		mFactor += duration > 0f ? Time.deltaTime / duration : 1f;
		Sample(mFactor, mFactor >= 1f);
		if (mFactor >= 1f) enabled = false;
	}

	public void Sample(float factor, bool isFinished)
	{
		OnUpdate(Mathf.Clamp01(factor), isFinished);
	}

	protected abstract void OnUpdate(float factor, bool isFinished);

	public static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null) comp = go.AddComponent<T>();
		comp.duration = duration;
		comp.mFactor = 0f;
		comp.enabled = true;
		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		transform.localPosition = from + (to - from) * factor;
	}

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
	{
		TweenPosition comp = go.GetComponent<TweenPosition>();
		if (comp == null) comp = go.AddComponent<TweenPosition>();
		comp.from = go.transform.localPosition;
		comp.to = pos;
		return Begin<TweenPosition>(go, duration);
	}
}

namespace AnimationOrTween
{
	public enum Direction { Reverse = -1, Toggle = 0, Forward = 1 }
}

public class ActiveAnimation : MonoBehaviour
{
	/// <summary>
	/// The direction is ignored and null is returned, unlike NGUI, which returns the
	/// ActiveAnimation driving the clip.
	/// </summary>
	public static ActiveAnimation Play(Animation anim, string clipName, AnimationOrTween.Direction playDirection)
	{
		anim.Play(clipName);
		return null;
	}
}
