/*
 * Registers itself as Virtual.DeadSyncer; the AddPlayer RPC shows one kill line of killer,
 * bracketed weapon and dead player, with a null killer left blank.
 */
using UnityEngine;
using UnityEngine.UI;

public class DeadSyncer : MonoBehaviour
{
    public PhotonView View;
    public Text Text;

    void Awake()
    {
        Virtual.DeadSyncer = this;
    }

    [PunRPC]
    void AddPlayer(PhotonPlayer dead, PhotonPlayer killer, string weapon)
    {
        Text.text = (killer != null ? killer.name : string.Empty) + " [" + weapon + "] " + dead.name;
    }
}
