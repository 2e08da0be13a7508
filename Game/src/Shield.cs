/*
 * A hand item that declares no members beyond HandItem's own.
 */
using UnityEngine;

public class Shield : HandItem
{
}
