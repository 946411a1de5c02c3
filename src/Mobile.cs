/*
 * Passes movement and key state straight through to Unity's Input, with Move built from the
 * Horizontal and Vertical axes.
 */
using UnityEngine;

public class Mobile : MonoBehaviour
{
    public Vector2 Move
    {
        get { return new Vector2(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical")); }
    }

    public bool GetKey(KeyCode key)
    {
        return Input.GetKey(key);
    }

    public bool GetKeyDown(KeyCode key)
    {
        return Input.GetKeyDown(key);
    }
}
