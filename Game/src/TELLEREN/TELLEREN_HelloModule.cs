/*
 * A ScriptableObject module that holds five integer counters and reports them as a
 * string-to-string dictionary through GetAllParams, its IExtEvent member.
 */
using UnityEngine;
using System.Collections.Generic;
using AnalyticsPack;

namespace TELLEREN {
	[CreateAssetMenu(menuName = "TELLEREN/New Hello module", fileName = "jwrs5266E6541ICylUFo9504OoGbXHtAHpJHr")]
	public class TELLEREN_HelloModule : TELLEREN_ModuleBasic, IExtEvent {

		/// <summary>
		/// These fields are NonSerialized, so their values live only in memory, start at zero and
		/// are not written into the asset.
		/// </summary>
		[System.NonSerialized] public int 	money;
		[System.NonSerialized] public int 	double_speed;
		[System.NonSerialized] public int 	ignore_neighbor;
		[System.NonSerialized] public int 	invisibility;
		[System.NonSerialized] public int 	silent_steps;
		
		#region EXTENSION

		private Dictionary<string, string> _params;
		

		/// <summary>
		/// Reuses one cached dictionary and overwrites its keys on each call, so every caller holds
		/// the same instance; for example, money 5 becomes "5".
		/// </summary>
		public Dictionary<string, string> GetAllParams() {

			if (_params == null) {
				_params = new Dictionary<string, string>();
			}

			_params[ "money" ]			= money.ToString();
			_params[ "double_speed" ]	= double_speed.ToString();
			_params[ "ignore_neighbor" ] = ignore_neighbor.ToString();
			_params[ "invisibility" ]	= invisibility.ToString();
			_params[ "silent_steps" ]	= silent_steps.ToString();

			return _params;
		}
		
		#endregion	
	}
}
