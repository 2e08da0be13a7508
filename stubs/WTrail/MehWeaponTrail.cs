// Stand-in for the weapon trail component MehWeaponTrail: keeps whether the trail is on, draws nothing.
using UnityEngine;

namespace WTrail
{
    public class MehWeaponTrail : MonoBehaviour
    {
        public bool active;

        public void Activate()
        {
            active = true;
        }

        public void Deactivate()
        {
            active = false;
        }
    }
}
