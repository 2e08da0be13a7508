/*
 * Sends a buy event through one configured call action, filling its value template with the item,
 * type and level given.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using AnalyticsPack;

namespace TELLEREN {
	[Serializable]
	public class TELLEREN_BuyEvtsCaller {
		[SerializeField] CallQueueRunner.CallAction m_callAction = new CallQueueRunner.CallAction () {
			aType = CallQueueRunner.ActionType.CallEvent,
			evtName = "Buy Item"
		};

		[SerializeField] string m_valuesTemplate = "%type%; %item%";

		public void CallWithParams (int item, int? type = null, float? level = null) {
			var values = m_valuesTemplate;
			values = values.Replace ("%item%", item.ToString());

			if (type != null)
				values = values.Replace ("%type%", type.Value.ToString());

			if (level != null)
				values = values.Replace ("%level%", level.Value.ToString());

			m_callAction.evtValues = values;
			IEnumerator it = m_callAction.Execute ();
			// Draining the enumerator runs the action at once. For example, item 5, type 2 and
			// level 1.5 with the template "%type%; %item%; %level%" give "2; 5; 1,5" after
			// PrepareValues.
			while (it.MoveNext()) {}
		}
	}

}
