/*
 * Base ScriptableObject for modules, holding the list of events a module offers.
 */
using UnityEngine;
using System.Collections.Generic;

namespace TELLEREN {
	
	[CreateAssetMenu(menuName = "TELLEREN/New module", fileName = "iUt1600zHdUm6546FWxGi9316SZzQdx")]
	public class TELLEREN_ModuleBasic : ScriptableObject {

		#region PUBLIC MEMBERS

		public List< TELLEREN_Event >	availableEvents;

		#endregion
	}
}
