/*
 * Stand-in for iTween's ValueTo: an iTween component on the target tweens a float from "from" to
 * "to" over "time" seconds, sends it to "onupdate" every frame and calls "oncomplete" at the end,
 * then removes itself. Eases: easeoutquart, linear, else iTween's default easeOutExpo.
 */
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	float from, to, duration, elapsed;
	string onUpdate, onComplete, ease;
	bool unscaled, done;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
		return table;
	}

	public static void ValueTo(GameObject target, Hashtable args)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.from = Convert.ToSingle(args["from"]);
		tween.to = Convert.ToSingle(args["to"]);
		tween.duration = args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1;
		tween.onUpdate = args["onupdate"] as string;
		tween.onComplete = args["oncomplete"] as string;
		tween.ease = ((args["easetype"] as string) ?? "easeoutexpo").ToLowerInvariant();
		tween.unscaled = args.ContainsKey("ignoretimescale") && Convert.ToBoolean(args["ignoretimescale"]);
	}

	float Ease(float t)
	{
		if (ease == "linear") return t;
		if (ease == "easeoutquart") return 1 - (1 - t) * (1 - t) * (1 - t) * (1 - t);
		return t >= 1 ? 1 : 1 - (float)Math.Pow(2, -10 * t);
	}

	void Update()
	{
		if (done) return;
		elapsed += unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
		float t = duration <= 0 ? 1 : Mathf.Clamp01(elapsed / duration);
		if (onUpdate != null) gameObject.SendMessage(onUpdate, from + (to - from) * Ease(t));
		if (t < 1) return;
		done = true;
		if (onComplete != null) gameObject.SendMessage(onComplete);
		Destroy(this);
	}
}
