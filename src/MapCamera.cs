/*
 * Each frame, puts the camera 80 units above Player, keeping the rotation it had at start.
 */
using UnityEngine;

public class MapCamera : MonoBehaviour {

    public Transform Player;

    Transform tr;
    Quaternion Rotation;
    Vector3 Position;
    
	void Start ()
    {
        tr = transform;
        Rotation = tr.rotation;
    }
	
	void Update ()
    {
        Position = Player.position;
        Position.y += 80;
        tr.rotation = Rotation;
        tr.position = Position;
    }
}
