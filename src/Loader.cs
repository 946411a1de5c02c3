/*
 * A component type with no members of its own.
 */
using UnityEngine;

public class Loader : MonoBehaviour
{
}
