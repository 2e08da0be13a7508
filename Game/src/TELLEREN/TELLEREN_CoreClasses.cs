/*
 * Holds the analytics event configuration and its helpers. A config asset loaded from Resources
 * lists the modules and their events; events are found by name or matched against object names;
 * calls are reduced to trimmed key/value pairs and sent to the analytics service. A persistent
 * object runs the queue coroutines, and a persistent singleton runs its queue 0 on each
 * interstitial impression.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using AnalyticsPack;

namespace TELLEREN {

	[RequireComponent(typeof(CallQueueRunner))]
	public class TELLEREN_ImpressionCall : MonoBehaviour {

		private static TELLEREN_ImpressionCall _instance;

		void Awake () {
			// A second instance destroys its own object, so only the first one keeps the
			// impression hook.
			if (_instance != null && _instance != this) {
				Destroy (this.gameObject);
				return;
			}
			_instance = this;
			DontDestroyOnLoad (this.gameObject);

			var telleren = GetComponent<CallQueueRunner> ();

			// Queue 0 of the sibling runner runs on every interstitial impression.
			AdvertisingPack.Events.Interstitial.OnImpression += () => telleren.ExecuteActionQueue (0);
		}
	}

	public class TELLEREN_CoroutineRunner : MonoBehaviour {

		private static TELLEREN_CoroutineRunner _current;
		public static void Run (IEnumerator routine) {
			if (!_current) {
				// Created lazily on first use and kept across scene loads, so running coroutines
				// survive scene changes.
				_current = new GameObject ("TELLEREN_CoroutineRunner").AddComponent<TELLEREN_CoroutineRunner> ();
				DontDestroyOnLoad (_current);
			}

			_current.StartCoroutine (routine);
		}
	}

	[CreateAssetMenu (menuName = "TELLEREN/Main config (in resources)", fileName = "TELLEREN_CoreCfg")]
	public class TELLEREN_Core : ScriptableObject {

		static Dictionary<string, Func<string>> _variables;
		public static Dictionary<string, Func<string>> AutoVariables {
			get {
				if (_variables == null) {
					_variables = new Dictionary<string, Func<string>> ();
					// Built once on first access; %menu% becomes the numeric value of the current
					// menu.
					_variables["menu"] = () => ((int)Analytics.Instance.CurrentMenu).ToString();

				}

				return _variables;
			}
		}

		static TELLEREN_Core _instance;
		public static TELLEREN_Core Instance {
			get {
				if (!_instance) {
					_instance = Resources.Load<TELLEREN_Core> ("TELLEREN_CoreCfg");

					// The first module that implements IExtEvent is attached to Analytics, and
					// only while the game is playing.
					var extEvent = _instance.connectedModules.FirstOrDefault (x => x is IExtEvent) as IExtEvent;
					if (extEvent != null)
						if (Application.isPlaying)
							Analytics.Instance.extEvent = extEvent;
				}

				return _instance;
			}
		}

		public List<TELLEREN_ModuleBasic> connectedModules;

		public static TELLEREN_Event EventByName(string eventName) => Instance.connectedModules.SelectMany (x => x.availableEvents).FirstOrDefault (x => x.Event == eventName);
		public static TELLEREN_ModuleBasic ModuleByEventName(string eventName) => Instance.connectedModules.FirstOrDefault (x => x.availableEvents.Any (e => e.Event == eventName));
		public static T ModuleByType<T>() where T : TELLEREN_ModuleBasic => Instance.connectedModules.FirstOrDefault (x => x is T) as T;

		public string ClosestValue(List<string> parents) {
			var preComp = connectedModules.SelectMany (x => x.availableEvents).Select (x => {
				var tags = x.GameObjSearchName.Split (new string[] { ";" }, System.StringSplitOptions.RemoveEmptyEntries)
					.Select (s => s.Replace (" ", string.Empty).ToLower().Trim());
				
				// Scores each event by how many parent names match any of its lowercased tags:
				// "*buy" matches a suffix, "shop*" a prefix, and any other tag a substring. For
				// example, tags "shop*; *buy" with parents ["shopPanel", "btnbuy"] score 2.
				return new KeyValuePair<string, int>(x.Event, parents.Count (p => tags.Any (s => s.StartsWith ("*")
																	? p.EndsWith (s.Replace ("*", string.Empty))
																	: s.EndsWith ("*")
																		? p.StartsWith (s.Replace ("*", string.Empty))
																		: p.Contains (s))));
			});

			var maxComp = preComp.Max (x => x.Value);

			// Ties go to the first event in module order.
			return preComp.FirstOrDefault (x => x.Value == maxComp).Key;
		}
	}

	[Serializable]
	public class TELLEREN_Event {
		public string Event;
		public string Keys;
		public string GameObjSearchName;

		public void Call (params string[] values) {
			var qKeys = Keys.Replace ("%", string.Empty).Split (';');
			// Percent signs are stripped from the keys, and any keys or values beyond the length
			// of the shorter list are dropped.
			var reducedIt = Mathf.Min (qKeys.Length, values.Length);

			Call (Event, qKeys.Take (reducedIt), values.Take (reducedIt));
		}

		public static void Call (string evtName, IEnumerable<string> keys, IEnumerable<string> values) {
			var keyValues = new Dictionary<string, string> ();
			var keysEnum = keys.GetEnumerator ();
			var valsEnum = values.GetEnumerator ();
			var debugString = string.Empty;

			while (keysEnum.MoveNext () && valsEnum.MoveNext ()) {
				var k = keysEnum.Current.Trim();
				var v = valsEnum.Current.Trim();
				debugString += k + ":" + v + "; ";
				// A repeated key keeps its last value.
				keyValues [k] = v;
			}

			// With no pairs, a single empty key and empty value are sent.
			if (keyValues.Count < 1)
				keyValues [string.Empty] = string.Empty;
			
			Debug.Log ("TELLEREN Call: " + evtName + " -> " + debugString);
			Analytics.Instance.events.SendEvent (evtName, keyValues);
		}
	}
}
