using System.Collections.Generic;
using UnityEngine;

namespace AnalyticsPack {
	public class Analytics {

		static Analytics _instance;
		public static Analytics Instance {
			get {
				if (_instance == null)
					_instance = new Analytics ();

				return _instance;
			}
		}

		public Menu CurrentMenu = Menu.MainMenu;

		/// <summary>
		/// Set by TELLEREN_Core to its first IExtEvent module; its params go with every event.
		/// </summary>
		public IExtEvent extEvent;

		public readonly Events events;

		Analytics () {
			events = new Events (this);
		}

		public class Events {
			readonly Analytics _owner;

			public Events (Analytics owner) {
				_owner = owner;
			}

			/// <summary>
			/// Writes "Analytics: name k=v; k=v". The event's own values come first and win over a
			/// module param of the same key.
			/// </summary>
			public void SendEvent (string name, Dictionary<string, string> values) {
				var all = new Dictionary<string, string> ();
				if (values != null)
					foreach (var kv in values)
						all [kv.Key] = kv.Value;

				if (_owner.extEvent != null) {
					var extra = _owner.extEvent.GetAllParams ();
					if (extra != null)
						foreach (var kv in extra)
							if (!all.ContainsKey (kv.Key))
								all [kv.Key] = kv.Value;
				}

				var parts = new List<string> ();
				foreach (var kv in all)
					parts.Add (kv.Key + "=" + kv.Value);

				Debug.Log ("Analytics: " + name + " " + string.Join ("; ", parts));
			}
		}
	}
}
