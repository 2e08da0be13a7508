/*
 * Subclass of GUIDrag that adds no members, only the inherited references.
 */
using UnityEngine;

public class GUIArmourDrag : GUIDrag {
}
