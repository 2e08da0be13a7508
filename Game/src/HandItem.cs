/*
 * Component that only stores a text label and one weapon model object reference.
 */
using UnityEngine;

public class HandItem : MonoBehaviour
{
    public string name;
    public GameObject WeaponModel;
}
