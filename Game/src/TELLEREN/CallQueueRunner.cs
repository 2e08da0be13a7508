/*
 * Runs queues of actions set up in the inspector. Each queue is triggered by a lifecycle message,
 * by a button click, or by an explicit ExecuteActionQueue call. An action sends an analytics
 * event, sets the current analytics menu, or waits a number of frames. Actions in a queue run in
 * order on the shared coroutine runner, so a frame delay holds back every action after it.
 */
using AnalyticsPack;
using TELLEREN;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace TELLEREN
{
    public class CallQueueRunner : MonoBehaviour
	{
		public enum ExecuteOn {
			ButtonClick,
			Never,
			Awake,
			OnEnable,
			Start,
			OnDisable,
		}

		public enum ActionType {
			CallEvent,
			SwitchMenu,
			DelayFrames,
		}

		[System.Serializable]
		public class CallAction {
			public ActionType aType = ActionType.CallEvent;
			public string evtName;
			public string evtKeys;
			public string evtValues;

			/// <summary>
			/// Turns decimal points into commas first, then fills in %name% placeholders from the
			/// auto variables, so the substituted values keep their own dots.
			/// </summary>
			public string PrepareValues(string values) {
				values = values.Replace ('.', ',');
				foreach (var kv in TELLEREN_Core.AutoVariables) {
					if (!values.Contains ("%" + kv.Key + "%"))
						continue;

					var val = kv.Value.Invoke ();
					values = values.Replace ("%" + kv.Key + "%", val);
				}

				return values;
			}

			public IEnumerator Execute () {
				if (aType == ActionType.DelayFrames) {
					var cVal = -1;
					// Spaces are removed before parsing; text that isn't an integer, or a count of
					// zero or less, gives no delay.
					if (int.TryParse (evtValues.Replace (" ", string.Empty), out cVal)) {
						while (cVal-- > 0)
							yield return 0;
					}

					yield break;
				}

				if (aType == ActionType.SwitchMenu) {
					var nMenu = Menu.MainMenu;
					try {
						// The menu name comes from evtKeys with spaces removed; an unknown name
						// logs a warning and leaves the menu unchanged.
						nMenu = (Menu)System.Enum.Parse (typeof(Menu), evtKeys.Replace (" ", string.Empty));
					} catch {
						Debug.LogWarning ($"No such menu \"{evtKeys}\"");
						yield break;
					}

					Debug.Log ("TELLEREN MenuSwitch: " + nMenu);
					Analytics.Instance.CurrentMenu = nMenu;
					yield break;
				}

				var moduleEvent = TELLEREN_Core.EventByName (evtName);
				var preparedValuesArr = PrepareValues (evtValues).Split (';');

				// An event defined in a connected module supplies its own keys, so evtKeys is used
				// only for events not found there.
				if (moduleEvent == null)
					TELLEREN_Event.Call (evtName, evtKeys.Split (';'), preparedValuesArr);
				else 
					moduleEvent.Call (preparedValuesArr);
			}
		}

		[System.Serializable]
		public class CallQueue {
			public ExecuteOn executeOn;
			public List<CallAction> queue = new List<CallAction> () {
				new CallAction()
			};
		}

		[HideInInspector]
		public List<CallQueue> callActionQueues = new List<CallQueue>() {
			new CallQueue()
		};

		private void Awake () {
			int idx = -1;
			callActionQueues.ForEach (callQueue => {
				idx++;
				switch (callQueue.executeOn) {
					case ExecuteOn.ButtonClick:
						var btn = GetComponent<Button> ();
						if (!btn)
							break;
						// Copies the running index, because the lambda would otherwise read idx
						// after the loop has moved on.
						var queueIdx = idx;
						btn.onClick.AddListener (() => ExecuteActionQueue (queueIdx));
						break;

					case ExecuteOn.Awake:
						ExecuteActionQueue(idx);
						break;
				}
			});
		}

		private void Start () {
			int idx = -1;

			callActionQueues.ForEach (callQueue => {
				idx++;
				if (callQueue.executeOn != ExecuteOn.Start)
					return;

				ExecuteActionQueue(idx);
			});
		}

		private void OnEnable () {
			int idx = -1;

			callActionQueues.ForEach (callQueue => {
				idx++;
				if (callQueue.executeOn != ExecuteOn.OnEnable)
					return;

				ExecuteActionQueue(idx);
			});
		}

		private void OnDisable () {
			int idx = -1;

			callActionQueues.ForEach (callQueue => {
				idx++;
				if (callQueue.executeOn != ExecuteOn.OnDisable)
					return;

				ExecuteActionQueue(idx);
			});
		}

		IEnumerator ExecuteActionQueueInternal (int queueNum) {
			foreach (var evt in callActionQueues [queueNum].queue) {
				// Yielding the action's enumerator makes Unity run it as a nested coroutine, so
				// the next action waits until it finishes.
				yield return evt.Execute ();
			}
		}

		public void ExecuteActionQueue (int queueNum) {
			if (queueNum < 0 || queueNum >= callActionQueues.Count) {
				Debug.LogWarning ("TELLEREN Warning: wrong queue index"); 
				return;
			}

			// An index outside the list is rejected with a warning; the queue runs on the shared
			// runner object rather than on this component.
			TELLEREN_CoroutineRunner.Run (ExecuteActionQueueInternal (queueNum));
		}
	}
}
