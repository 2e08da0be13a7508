/*
 * A GUIDrag subclass that adds one flag, IsShield, which defaults to false.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GUIShieldDrag : GUIDrag {
	public bool IsShield = false;
}
