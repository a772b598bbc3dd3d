/*
 * Animates a NumberLabel's number over a duration through UITweener, from its current value to a
 * target.
 */
using UnityEngine;

/// <summary>
/// Tweens the Number of the NumberLabel beside it.
/// </summary>
public class TweenNumber : UITweener {
	public float from;
	public float to;

	protected override void OnUpdate(float factor, bool isFinished) {
		// With from 0, to 200 and factor 0.5, the label shows 100.
		GetComponent<NumberLabel>().Number = Mathf.Lerp(from, to, factor);
	}

	public static TweenNumber Begin(GameObject go, float duration, float number) {
		// An existing TweenNumber is reused, so a new Begin restarts from the number now shown.
		TweenNumber comp = go.GetComponent<TweenNumber>();
		if (comp == null) comp = go.AddComponent<TweenNumber>();
		comp.from = go.GetComponent<NumberLabel>().Number;
		comp.to = number;
		return UITweener.Begin<TweenNumber>(go, duration);
	}
}
