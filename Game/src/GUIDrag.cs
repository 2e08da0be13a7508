/*
 * Unity component that holds an Image and a Text reference and has no behaviour of its own.
 */
using UnityEngine;
using UnityEngine.UI;

public class GUIDrag : MonoBehaviour {
    public Image im;
    public Text label;
}
