// Stand-in for the LeanTween tweening library (value tweens only, linear over simulated time; ease ignored).
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Only notUsed is defined; LeanTween's own enum also names its easing curves, such as linear and
/// easeOutQuad.
/// </summary>
public enum LeanTweenType { notUsed }

public class LTDescr
{
	internal GameObject target;
	internal Action<float> onUpdate;
	internal float from, to, time, passed;
	internal Action onComplete;

	public LTDescr setEase(LeanTweenType ease) => this;

	public LTDescr setOnComplete(Action onComplete)
	{
		this.onComplete = onComplete;
		return this;
	}
}

public static class LeanTween
{
	private static LeanTweenHost host;

	public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time)
	{
		if (!host)
		{
			GameObject go = new GameObject("LeanTween");
			UnityEngine.Object.DontDestroyOnLoad(go);
			host = go.AddComponent<LeanTweenHost>();
		}
		LTDescr tween = new LTDescr { target = gameObject, onUpdate = callOnUpdate, from = from, to = to, time = time };
		host.tweens.Add(tween);
		return tween;
	}
}

// Steps every tween once a frame; a tween whose target object is destroyed stops without completing.
internal class LeanTweenHost : MonoBehaviour
{
	internal readonly List<LTDescr> tweens = new List<LTDescr>();

	private void Update()
	{
		foreach (LTDescr tween in tweens.ToArray())
		{
			if (!tween.target)
			{
				tweens.Remove(tween);
				continue;
			}
			tween.passed += Time.deltaTime;
			float t = tween.time > 0f ? Math.Min(tween.passed / tween.time, 1f) : 1f;
			if (t >= 1f)
				tweens.Remove(tween);
			try
			{
				tween.onUpdate?.Invoke(tween.from + (tween.to - tween.from) * t);
				if (t >= 1f)
					tween.onComplete?.Invoke();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}
	}
}
