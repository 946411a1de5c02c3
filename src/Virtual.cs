/*
 * Static registry of scene-wide services and the local player, plus helpers that use plain Unity
 * calls offline and PUN calls when this client is in a room.
 */
using UnityEngine;

public static class Virtual
{
    public static GameObject PreSpawn;
    public static MissionController MissionControl;
    public static Mobile mobile;
    public static SaveLoader Save;
    public static AdvFootstepSystem Footsteper;
    public static UniStormMobileWeatherSystem_C Weather;
    public static GameController GameControl;
    public static Texture2D Avatar;
    public static Loader Loader;
    public static Transform HeadPoint;
    public static DeadSyncer DeadSyncer;
    public static MissionLocal LocalMission;
    public static GameObject Player;
    public static GameObject System;
    public static NetworkManager NetworkManager;
    public static NativeController Native;
    public static Weapons Weapons;

    public static object Instantiate(GameObject go, Vector3 pos, Quaternion rot, Where wh)
    {
        object a = null;
        if (wh == Where.Local)
        {
            // In a room the prefab is looked up by name through PUN, so it must be loadable that
            // way; any Where value other than Local returns null.
            if(!inNetwork)
            {
                a = GameObject.Instantiate(go, pos, rot);
            }
            else
            {
                a = PhotonNetwork.Instantiate(go.name, pos, rot, 0);
            }
        }
        return a;
    }

    public static bool InNetwork()
    {
        bool a = true;
        // True when this client is the master or a non-master inside a room; the inNetwork
        // property repeats the same test.
        if (!PhotonNetwork.isMasterClient && !PhotonNetwork.isNonMasterClientInRoom)
        {
               a = false;
        }
        return a;
    }
    public static bool inNetwork
    {
        get
        {
            bool a = true;
            if (!PhotonNetwork.isMasterClient && !PhotonNetwork.isNonMasterClientInRoom)
            {
                a = false;
            }
            return a;
        }
    }

    public static void Destroy(GameObject go)
    {
        if (!InNetwork())
        {
            GameObject.Destroy(go);
        }
        else
        {
            // PhotonNetwork.Destroy removes the object on all clients.
            PhotonNetwork.Destroy(go);
        }
    }
}
