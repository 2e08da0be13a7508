// Stand-in for the inspector library's SerializedMonoBehaviour: a plain MonoBehaviour here (the engine stand-in copies every field itself).
using UnityEngine;

namespace Sirenix.OdinInspector
{
    public abstract class SerializedMonoBehaviour : MonoBehaviour
    {
    }
}
