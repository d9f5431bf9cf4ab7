// A small working replacement of the GoKit tween library, own code written from the calls in src/:
// only the members they use. Tweens move a property of their target, found by name.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public enum GoEaseType { Linear, ElasticOut, BackOut, BounceInOut }
public enum GoLoopType { RestartFromBeginning, PingPong }
public enum GoShakeType { Position }

public class GoTweenConfig
{
	internal class Property
	{
		public string name;
		public float[] value, start, end;
		public bool relative;
		public int shakeEvery;
	}
	internal List<Property> properties = new List<Property>();
	internal float delay;
	internal int iterations = 1;
	internal GoLoopType loopType;
	internal GoEaseType easeType;
	internal Action<AbstractGoTween> complete;

	/// <summary>The components of a Vector3 or a Color.</summary>
	internal static float[] floats(object v) => v is Color c ? new[] { c.r, c.g, c.b, c.a } : new[] { ((Vector3)v).x, ((Vector3)v).y, ((Vector3)v).z };
	GoTweenConfig add(string name, object value, bool relative, int shakeEvery = 0)
	{
		properties.Add(new Property { name = name, value = floats(value), relative = relative, shakeEvery = shakeEvery });
		return this;
	}
	public GoTweenConfig position(Vector3 end, bool isRelative = false) => add("position", end, isRelative);
	public GoTweenConfig localPosition(Vector3 end, bool isRelative = false) => add("localPosition", end, isRelative);
	public GoTweenConfig scale(float end) => add("localScale", new Vector3(end, end, end), false);
	public GoTweenConfig localRotation(Vector3 eulers, bool isRelative = false) => add("localEulerAngles", eulers, isRelative);
	public GoTweenConfig colorProp(string propertyName, Color end, bool isRelative = false) => add(propertyName, end, isRelative);
	/// <summary>Every frameMod frames the position is its start plus a random offset within ±magnitude, shrinking to nothing.</summary>
	public GoTweenConfig shake(Vector3 magnitude, GoShakeType shakeType, int frameMod, bool useLocalProperties) =>
		add(useLocalProperties ? "localPosition" : "position", magnitude, false, frameMod);
	public GoTweenConfig setEaseType(GoEaseType type)
	{
		easeType = type;
		return this;
	}
	public GoTweenConfig setDelay(float seconds)
	{
		delay = seconds;
		return this;
	}
	/// <summary>-1 iterations run for ever.</summary>
	public GoTweenConfig setIterations(int count, GoLoopType type)
	{
		iterations = count;
		loopType = type;
		return this;
	}
	public GoTweenConfig onComplete(Action<AbstractGoTween> action)
	{
		complete = action;
		return this;
	}
}

public abstract class AbstractGoTween
{
	internal bool done;
	public void destroy() => done = true;
}

public class GoTween : AbstractGoTween
{
	readonly object target;
	readonly float duration;
	readonly GoTweenConfig config;
	float elapsed;
	int frames;
	internal GoTween(object target, float duration, GoTweenConfig config)
	{
		this.target = target;
		this.duration = duration;
		this.config = config;
	}

	void set(GoTweenConfig.Property p, Func<int, float> value)
	{
		var v = p.start.Select((_, i) => value(i)).ToArray();
		target.GetType().GetProperty(p.name).SetValue(target, v.Length == 4 ? new Color(v[0], v[1], v[2], v[3]) : (object)new Vector3(v[0], v[1], v[2]));
	}

	internal void update(float deltaTime)
	{
		elapsed += deltaTime;
		var t = elapsed - config.delay;
		if (t < 0) return;
		foreach (var p in config.properties.Where(p => p.start == null))
		{
			p.start = GoTweenConfig.floats(target.GetType().GetProperty(p.name).GetValue(target));
			p.end = p.shakeEvery > 0 ? p.start : p.relative ? p.start.Select((s, i) => s + p.value[i]).ToArray() : p.value;
		}
		var iteration = (int)(t / duration);
		if (config.iterations >= 0 && iteration >= config.iterations)
		{
			foreach (var p in config.properties) set(p, i => p.end[i]);
			done = true;
			config.complete?.Invoke(this);
			return;
		}
		var f = t / duration - iteration;
		if (config.loopType == GoLoopType.PingPong && iteration % 2 == 1) f = 1 - f;
		var eased = ease(config.easeType, f);
		frames++;
		foreach (var p in config.properties)
			if (p.shakeEvery == 0) set(p, i => p.start[i] + (p.end[i] - p.start[i]) * eased);
			else if (frames % p.shakeEvery == 0) set(p, i => p.start[i] + UnityEngine.Random.Range(-1f, 1f) * p.value[i] * (1 - f));
	}

	static float ease(GoEaseType type, float t)
	{
		switch (type)
		{
		case GoEaseType.ElasticOut:
			return t == 0 || t == 1 ? t : (float)(Math.Pow(2, -10 * t) * Math.Sin((t - 0.075) * 2 * Math.PI / 0.3) + 1);
		case GoEaseType.BackOut:
			t -= 1;
			return t * t * (2.70158f * t + 1.70158f) + 1;
		case GoEaseType.BounceInOut:
			return t < 0.5f ? (1 - bounceOut(1 - 2 * t)) / 2 : (1 + bounceOut(2 * t - 1)) / 2;
		default:
			return t;
		}
	}
	static float bounceOut(float t)
	{
		if (t < 1 / 2.75f) return 7.5625f * t * t;
		if (t < 2 / 2.75f) return 7.5625f * (t -= 1.5f / 2.75f) * t + 0.75f;
		if (t < 2.5f / 2.75f) return 7.5625f * (t -= 2.25f / 2.75f) * t + 0.9375f;
		return 7.5625f * (t -= 2.625f / 2.75f) * t + 0.984375f;
	}
}

/// <summary>Lives on an object it makes at first use (again once that object is gone) and moves every running tween.</summary>
public class Go : MonoBehaviour
{
	static Go instance;
	readonly List<GoTween> tweens = new List<GoTween>();
	public static GoTween to(object target, float duration, GoTweenConfig config)
	{
		if (instance == null) instance = new GameObject("Go").AddComponent<Go>();
		var tween = new GoTween(target, duration, config);
		instance.tweens.Add(tween);
		return tween;
	}
	void Update()
	{
		foreach (var tween in tweens.ToList())
			if (!tween.done) tween.update(Time.deltaTime);
		tweens.RemoveAll(t => t.done);
	}
}
