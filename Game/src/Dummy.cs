/*
 * Serializable holder pairing one animator controller with a list of game objects.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Dummy
{
    public RuntimeAnimatorController anim;
    public List<GameObject> obj;
}
