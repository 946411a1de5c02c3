// Stand-in for Photon Unity Networking (PUN): a game's server is not rebuilt; this client alone, put in a room by the host side.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace ExitGames.Client.Photon
{
    public class Hashtable : Dictionary<object, object>
    {
    }
}

public enum PhotonTargets { All, Others, MasterClient, AllBuffered, OthersBuffered, AllViaServer, AllBufferedViaServer }

[AttributeUsage(AttributeTargets.Method)]
public class PunRPCAttribute : Attribute
{
}

public class PhotonPlayer
{
    public string name;
    public int score { get; private set; }
    public ExitGames.Client.Photon.Hashtable customProperties = new ExitGames.Client.Photon.Hashtable();

    public PhotonPlayer(string name) => this.name = name;

    public void AddScore(int value) => score += value;

    public void SetCustomProperties(ExitGames.Client.Photon.Hashtable properties)
    {
        foreach (KeyValuePair<object, object> p in properties)
        {
            customProperties[p.Key] = p.Value;
        }
    }
}

public static class PhotonNetwork
{
    static bool inRoom;

    public static bool isMasterClient { get; private set; }
    public static bool isNonMasterClientInRoom => inRoom && !isMasterClient;
    public static PhotonPlayer player { get; private set; } = new PhotonPlayer("Player");

    /// <summary>Host side: the prefabs that Instantiate finds by name.</summary>
    public static Dictionary<string, GameObject> PrefabCache = new Dictionary<string, GameObject>();

    /// <summary>Host side: every RPC sent, with its target and arguments.</summary>
    public static List<(PhotonView View, string Method, PhotonTargets Target, object[] Args)> Sent = new List<(PhotonView, string, PhotonTargets, object[])>();

    /// <summary>Host side: puts this client in a room, as the lobby would.</summary>
    public static void JoinRoom(bool asMaster)
    {
        inRoom = true;
        isMasterClient = asMaster;
    }

    internal static void Reset()
    {
        inRoom = isMasterClient = false;
        player = new PhotonPlayer("Player");
        PrefabCache.Clear();
        Sent.Clear();
    }

    /// <summary>
    /// Prefabs come from PrefabCache here rather than a Resources folder, and no room is needed,
    /// unlike PUN, which logs an error and returns null when the client is not in a room.
    /// </summary>
    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group)
    {
        if (!PrefabCache.TryGetValue(prefabName, out GameObject prefab))
        {
            Debug.LogError("Failed to Instantiate prefab: " + prefabName);
            return null;
        }
        if (prefab.GetComponentsInChildren<PhotonView>(true).Length == 0)
        {
            Debug.LogError("PhotonNetwork.Instantiate() can only instantiate objects with a PhotonView component. This prefab does not have one: " + prefabName);
            return null;
        }
        GameObject go = UnityEngine.Object.Instantiate(prefab, position, rotation);
        foreach (PhotonView view in go.GetComponentsInChildren<PhotonView>(true))
        {
            view.owner = player;
        }
        return go;
    }

    /// <summary>
    /// Destroys locally only, with no ownership check and nothing sent to other clients, unlike
    /// PUN.
    /// </summary>
    public static void Destroy(GameObject target) => UnityEngine.Object.Destroy(target);
}

public class PhotonView : MonoBehaviour
{
    /// <summary>Null for a scene object, which the master client controls.</summary>
    public PhotonPlayer owner;

    public bool isMine => !PhotonNetwork.isMasterClient && !PhotonNetwork.isNonMasterClientInRoom || (owner == null ? PhotonNetwork.isMasterClient : owner == PhotonNetwork.player);

    /// <summary>Calls the [PunRPC] methods of that name that fit the arguments here when the target includes this client; records every call.</summary>
    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        PhotonNetwork.Sent.Add((this, methodName, target, parameters));
        if (target == PhotonTargets.Others || target == PhotonTargets.OthersBuffered || target == PhotonTargets.MasterClient && !PhotonNetwork.isMasterClient)
        {
            return;
        }
        bool found = false;
        foreach (MonoBehaviour m in gameObject.GetComponents<MonoBehaviour>())
        {
            MethodInfo method = m.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).FirstOrDefault(x => x.Name == methodName && x.IsDefined(typeof(PunRPCAttribute)) && Fits(x.GetParameters(), parameters));
            if (method != null)
            {
                found = true;
                method.Invoke(m, BindingFlags.DoNotWrapExceptions, null, parameters, null);
            }
        }
        if (!found)
        {
            Debug.LogError("PhotonView with ID " + name + " has no method \"" + methodName + "\" marked with the [PunRPC] attribute that takes these parameters");
        }
    }

    static bool Fits(ParameterInfo[] wanted, object[] given) => wanted.Length == given.Length && wanted.Zip(given, (p, a) => a == null ? !p.ParameterType.IsValueType : p.ParameterType.IsInstanceOfType(a)).All(x => x);
}
