/*
 * Stand-in for Unity's Android bridge (AndroidJavaObject, AndroidJavaClass). There is no Java VM:
 * every call is logged in Calls and reported as "java ...", setX/getX pairs keep their value (per
 * object, and per class for static calls), intents keep action, data, type and extras, and a call
 * or static field giving an object gives a new one named after where it came from, such as
 * "UnityPlayer.currentActivity".
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		/// <summary>Every Java call made, as "Class.method(arguments)", oldest first.</summary>
		public static List<string> Calls = new List<string>();
		static Dictionary<string, Dictionary<string, object>> statics = new Dictionary<string, Dictionary<string, object>>();
		static readonly Dictionary<string, string> constants = new Dictionary<string, string>
		{
			{ "TELEPHONY_SERVICE", "phone" },
			{ "ACTION_SEND", "android.intent.action.SEND" },
			{ "EXTRA_STREAM", "android.intent.extra.STREAM" },
		};

		public readonly string className;
		readonly object[] args;
		bool derived, argsShown = true;
		readonly Dictionary<string, object> values = new Dictionary<string, object>();
		readonly Dictionary<string, object> extras = new Dictionary<string, object>();

		public AndroidJavaObject(string className, params object[] args)
		{
			this.className = className;
			this.args = args ?? new object[0];
			if (Short(className) == "Intent" && this.args.Length > 0)
			{
				values["action"] = this.args[0];
				if (this.args.Length > 1) values["data"] = this.args[1];
				argsShown = false;
			}
		}

		/// <summary>Forgets the call log and every kept value.</summary>
		public static void Reset() { Calls.Clear(); statics.Clear(); }

		/// <summary>Host hook: a value a class holds, read by GetStatic(name) or by getName() on it or
		/// its objects, e.g. Preset("currentActivity.getSystemService", "deviceId", "3520...").</summary>
		public static void Preset(string className, string name, object value) { Statics(className)[name] = value; }

		static Dictionary<string, object> Statics(string className)
		{
			Dictionary<string, object> d;
			if (!statics.TryGetValue(className, out d)) statics[className] = d = new Dictionary<string, object>();
			return d;
		}
		static string Short(string name) { return name.Substring(name.LastIndexOf('.') + 1); }
		/// <summary>"setAction"/"getAction" keep their value under "action".</summary>
		static string Key(string method) { return char.ToLowerInvariant(method[3]) + method.Substring(4); }
		static string Text(object o) { return o == null ? "null" : o.ToString(); }

		public string Describe()
		{
			if (derived && className.EndsWith(".parse") && args.Length == 1) return Text(args[0]);
			string s = derived ? className : Short(className);
			if (argsShown && args.Length > 0) s += "(" + string.Join(", ", args.Select(Text)) + ")";
			List<string> parts = values.Concat(extras).Select(p => p.Key + "=" + Text(p.Value)).ToList();
			return parts.Count == 0 ? s : s + "[" + string.Join(", ", parts) + "]";
		}
		public override string ToString() { return Describe(); }

		object Run(bool isStatic, string method, object[] a, Type result)
		{
			a = a ?? new object[0];
			string line = (derived ? className : Short(className)) + "." + method + "(" + string.Join(", ", a.Select(Text)) + ")";
			Calls.Add(line);
			Engine.Report("java " + line);
			Dictionary<string, object> store = isStatic ? Statics(className) : values;
			if (method.StartsWith("set") && method.Length > 3 && a.Length == 1)
			{
				store[Key(method)] = a[0];
				return result == typeof(AndroidJavaObject) ? this : null;
			}
			if (method == "putExtra" && a.Length == 2)
			{
				extras[Text(a[0])] = a[1];
				return result == typeof(AndroidJavaObject) ? this : null;
			}
			if (result == null) return null;
			object kept;
			if (method.StartsWith("get") && method.Length > 3
				&& (store.TryGetValue(Key(method), out kept) || Statics(className).TryGetValue(Key(method), out kept)))
				return kept;
			if (result == typeof(AndroidJavaObject))
				return new AndroidJavaObject(Short(className) + "." + method, a) { derived = true };
			return result.IsValueType ? Activator.CreateInstance(result) : null;
		}

		public void Call(string methodName, params object[] args) { Run(false, methodName, args, null); }
		public T Call<T>(string methodName, params object[] args) { return (T)Run(false, methodName, args, typeof(T)); }
		public void CallStatic(string methodName, params object[] args) { Run(true, methodName, args, null); }
		public T CallStatic<T>(string methodName, params object[] args) { return (T)Run(true, methodName, args, typeof(T)); }

		/// <summary>Android's constants for the few fields used; an object field is made once per class.</summary>
		public T GetStatic<T>(string fieldName)
		{
			object kept;
			if (Statics(className).TryGetValue(fieldName, out kept)) return (T)kept;
			string constant;
			if (typeof(T) == typeof(string))
				return (T)(object)(constants.TryGetValue(fieldName, out constant) ? constant : className + "." + fieldName);
			if (typeof(T) == typeof(AndroidJavaObject))
			{
				AndroidJavaObject o = new AndroidJavaObject(Short(className) + "." + fieldName) { derived = true };
				Statics(className)[fieldName] = o;
				return (T)(object)o;
			}
			return default(T);
		}

		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
