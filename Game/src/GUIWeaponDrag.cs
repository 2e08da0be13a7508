/*
 * A GUIDrag subclass that carries a Weapon.GripOfArms value in gripOfArms.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GUIWeaponDrag : GUIDrag {
	public Weapon.GripOfArms gripOfArms;
}
