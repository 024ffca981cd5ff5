// Stand-in for the HOTween and iTween tweening plug-ins: tweens of Vector3, Color and float fields or properties that
// really run over the engine's frames, sequences of them, and iTween's ValueTo with its onupdate message.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Holoville.HOTween.Core;
using UnityEngine;

namespace Holoville.HOTween {
	public enum LoopType { Restart, Yoyo }

	public class TweenEvent {}

	public abstract class ABSTweenComponent {
		internal float elapsed;
		internal int loops = 1;
		internal LoopType loopType;
		internal TweenDelegate.TweenCallback onComplete;
		public bool isComplete { get; internal set; }
		internal bool killed;

		internal abstract float Duration { get; }
		internal abstract void Apply(float t);

		/// <summary>Advances by dt; returns true once finished.</summary>
		internal bool Advance(float dt) {
			if (isComplete || killed) return true;
			elapsed += dt;
			float d = Duration;
			if (loops >= 0 && elapsed >= d * loops) { Complete(); return true; }
			if (d <= 0) { Apply(1); return false; }
			int loop = (int)(elapsed / d);
			float t = (elapsed - loop * d) / d;
			Apply(loopType == LoopType.Yoyo && loop % 2 == 1 ? 1 - t : t);
			return false;
		}

		public void Complete() {
			if (isComplete || killed) return;
			Apply(loopType == LoopType.Yoyo && loops > 0 && loops % 2 == 0 ? 0 : 1);
			isComplete = true;
			HOTween.running.Remove(this);
			if (onComplete != null) onComplete();
		}

		public void Kill() { killed = true; HOTween.running.Remove(this); }
	}

	public class Tweener : ABSTweenComponent {
		internal object target;
		internal float duration, delay;
		List<TweenParms.Property> props;
		object[] from;

		internal Tweener(object target, float duration, TweenParms parms) {
			this.target = target;
			this.duration = duration;
			props = parms.props;
			loops = parms.loops;
			loopType = parms.loopType;
			onComplete = parms.onComplete;
			delay = parms.delay;
		}

		internal override float Duration { get { return duration; } }

		internal override void Apply(float t) {
			if (from == null) from = props.Select(p => p.Get(target)).ToArray();
			for (int i = 0; i < props.Count; i++) props[i].Set(target, from[i], t);
		}

		internal bool Run(float dt) {
			if (delay > 0) { delay -= dt; return false; }
			return Advance(dt);
		}
	}

	public class TweenParms {
		internal class Property {
			public string name;
			public object end;
			public bool relative;
			MemberInfo Member(object target) {
				var t = target.GetType();
				return (MemberInfo)t.GetProperty(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
					?? t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			}
			public object Get(object target) {
				var m = Member(target);
				return m is PropertyInfo ? ((PropertyInfo)m).GetValue(target) : ((FieldInfo)m).GetValue(target);
			}
			/// <summary>
			/// Values move linearly here, unlike HOTween, whose default ease is not linear.
			/// </summary>
			public void Set(object target, object start, float t) {
				object v;
				if (start is Vector3) {
					var e = relative ? (Vector3)start + (Vector3)end : (Vector3)end;
					v = Vector3.Lerp((Vector3)start, e, t);
				} else if (start is Color) {
					v = Color.Lerp((Color)start, (Color)end, t);
				} else {
					float s = Convert.ToSingle(start), e = Convert.ToSingle(end) + (relative ? s : 0);
					v = Convert.ChangeType(s + (e - s) * t, start.GetType());
				}
				var m = Member(target);
				if (m is PropertyInfo) ((PropertyInfo)m).SetValue(target, v); else ((FieldInfo)m).SetValue(target, v);
			}
		}

		internal List<Property> props = new List<Property>();
		internal int loops = 1;
		internal LoopType loopType;
		internal TweenDelegate.TweenCallback onComplete;
		internal float delay;

		public TweenParms Prop(string propName, object endVal) { return Prop(propName, endVal, false); }
		public TweenParms Prop(string propName, object endVal, bool isRelative) {
			props.Add(new Property { name = propName, end = endVal, relative = isRelative });
			return this;
		}
		public TweenParms OnComplete(TweenDelegate.TweenCallback callback) { onComplete = callback; return this; }
		public TweenParms Loops(int count, LoopType type = LoopType.Restart) { loops = count; loopType = type; return this; }
		public TweenParms Delay(float seconds) { delay = seconds; return this; }
	}

	public class SequenceParms {
		internal int loops = 1;
		internal LoopType loopType;
		public SequenceParms Loops(int count, LoopType type = LoopType.Restart) { loops = count; loopType = type; return this; }
	}

	public class Sequence : ABSTweenComponent {
		class Item { public float at; public ABSTweenComponent tween; public TweenDelegate.TweenCallbackWParms callback; }
		List<Item> items = new List<Item>();
		float length;
		float lastT = -1;

		public Sequence(SequenceParms parms) { loops = parms.loops; loopType = parms.loopType; }

		internal override float Duration { get { return length; } }

		public void Append(ABSTweenComponent tween) { Insert(length, tween); }
		public void Insert(float time, ABSTweenComponent tween) {
			HOTween.running.Remove(tween);
			items.Add(new Item { at = time, tween = tween });
			length = Math.Max(length, time + tween.Duration);
		}
		/// <summary>
		/// The extra parms are dropped and the callback gets an empty TweenEvent. HOTween instead
		/// passes them to the callback through the event.
		/// </summary>
		public void InsertCallback(float time, TweenDelegate.TweenCallbackWParms callback, params object[] parms) {
			items.Add(new Item { at = time, callback = callback });
			length = Math.Max(length, time);
		}
		public void AppendInterval(float duration) { length += duration; }
		public void Play() { if (!HOTween.running.Contains(this)) HOTween.running.Add(this); }

		internal override void Apply(float t) {
			float now = t * length;
			float before = lastT < 0 || lastT > now ? -1 : lastT;
			foreach (var item in items) {
				if (item.callback != null) { if (item.at > before && item.at <= now) item.callback(new TweenEvent()); continue; }
				float d = item.tween.Duration;
				if (now >= item.at) item.tween.Apply(d <= 0 ? 1 : Mathf.Clamp01((now - item.at) / d));
			}
			lastT = now >= length ? -1 : now;
		}
	}

	public static class HOTween {
		internal static List<ABSTweenComponent> running = new List<ABSTweenComponent>();

		static HOTween() { Engine.OnFrame += Update; }

		static void Update() {
			foreach (var tween in running.ToList()) {
				var tweener = tween as Tweener;
				bool done = tweener != null ? tweener.Run(Time.deltaTime) : tween.Advance(Time.deltaTime);
				if (done) running.Remove(tween);
			}
		}

		public static Tweener To(object target, float duration, TweenParms parms) {
			var tween = new Tweener(target, duration, parms);
			running.Add(tween);
			return tween;
		}
		public static Tweener To(object target, float duration, string propName, object endVal) {
			return To(target, duration, new TweenParms().Prop(propName, endVal));
		}

		static IEnumerable<Tweener> Of(object target) { return running.OfType<Tweener>().Where(t => t.target == target).ToList(); }
		public static void Complete(object target) { foreach (var t in Of(target)) t.Complete(); }
		public static void Kill(object target) { foreach (var t in Of(target)) t.Kill(); }
	}
}

namespace Holoville.HOTween.Core {
	public static class TweenDelegate {
		public delegate void TweenCallback();
		public delegate void TweenCallbackWParms(Holoville.HOTween.TweenEvent p_callbackData);
	}
}

public static class iTween {
	public static Hashtable Hash(params object[] args) {
		var table = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) table[args[0 + i]] = args[i + 1];
		return table;
	}

	/// <summary>Sends the onupdate message with a value running from "from" to "to" over "time".</summary>
	public static void ValueTo(GameObject target, Hashtable args) {
		// Only from, to, time and onupdate are read; keys such as delay or oncomplete are ignored,
		// unlike iTween. The value also moves linearly, while iTween eases by default.
		float from = Convert.ToSingle(args["from"]), to = Convert.ToSingle(args["to"]), time = Convert.ToSingle(args["time"]);
		string onupdate = args["onupdate"] as string;
		float elapsed = 0;
		System.Action step = null;
		step = () => {
			elapsed += Time.deltaTime;
			float t = time <= 0 ? 1 : Mathf.Clamp01(elapsed / time);
			if (onupdate != null && target != null) target.SendMessage(onupdate, from + (to - from) * t, SendMessageOptions.DontRequireReceiver);
			if (t >= 1) Engine.OnFrame -= step;
		};
		Engine.OnFrame += step;
	}
}
