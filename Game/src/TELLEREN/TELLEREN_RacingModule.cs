/*
 * A racing module asset that adds nine int and nine float fields describing the car, race and
 * current state to the basic module. It reports them all as strings through GetAllParams, its
 * IExtEvent member.
 */
using UnityEngine;
using System.Collections.Generic;
using AnalyticsPack;

namespace TELLEREN {
	[CreateAssetMenu(menuName = "TELLEREN/New Racing module", fileName = "kttynFTciTj3369vnO6549eeEAER5250epZoCRkp")]
	public class TELLEREN_RacingModule : TELLEREN_ModuleBasic, IExtEvent {
		
		#region DATA

		/// <summary>
		/// None of these fields is serialized, so runtime values are not stored in the asset and
		/// reset to zero when it reloads.
		/// </summary>
		[System.NonSerialized] public int 	auto_name;
		[System.NonSerialized] public int 	location;
		[System.NonSerialized] public int 	race_type;
		[System.NonSerialized] public int 	tires_type;
		[System.NonSerialized] public int	money;
		
		[System.NonSerialized] public int 	control_type;
		[System.NonSerialized] public int 	camera_position;

		[System.NonSerialized] public int	current_lap;
		[System.NonSerialized] public int	current_position;
		[System.NonSerialized] public float top_speed;
		[System.NonSerialized] public float acceleration;
		[System.NonSerialized] public float handing;
		[System.NonSerialized] public float breaking;
		[System.NonSerialized] public float reliability;
		
		[System.NonSerialized] public float nitro;
		[System.NonSerialized] public float slow_motion;
		[System.NonSerialized] public float pass_part_of_track;
		[System.NonSerialized] public float damage;
		
		#endregion


		#region EXTENSION

		/// <summary>
		/// Created lazily on the first call and reused afterwards, so each call returns the same
		/// dictionary instance.
		/// </summary>
		private Dictionary<string, string> _params;
		

		public Dictionary<string, string> GetAllParams() {

			if (_params == null) {
				_params = new Dictionary<string, string>();
			}

			// Keys are the exact field names, including spellings such as handing and breaking.
			// Keys are only overwritten, never removed.
			_params[ "auto_name" ]		= auto_name.ToString();
			_params[ "location" ]		= location.ToString();
			_params[ "race_type" ]		= race_type.ToString();
			_params[ "tires_type" ]		= tires_type.ToString();
			_params[ "money" ]			= money.ToString();

			_params[ "control_type" ]	= control_type.ToString();
			_params[ "camera_position" ] = camera_position.ToString();

			_params[ "current_lap" ]		= current_lap.ToString();
			_params[ "current_position" ] = current_position.ToString();
			// Floats use the default ToString, which follows the current culture, so 1.5 may
			// become "1,5" under some locales.
			_params[ "top_speed" ]		= top_speed.ToString();
			_params[ "acceleration" ]	= acceleration.ToString();
			_params[ "handing" ]			= handing.ToString();

			_params[ "breaking" ]		= breaking.ToString();
			_params[ "reliability" ]		= reliability.ToString();
			_params[ "nitro" ]			= nitro.ToString();
			_params[ "slow_motion" ]		= slow_motion.ToString();
			_params[ "pass_part_of_track" ] = pass_part_of_track.ToString();

			_params[ "damage" ]			= damage.ToString();

			return _params;
		}
		
		#endregion
	}
}
