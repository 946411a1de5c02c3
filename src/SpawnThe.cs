/*
 * Spawns one of the ObjectsBase prefabs at this object's pose when asked by RPC, then removes
 * itself. Only the master client spawns: it finds the prefab by name and either
 * network-instantiates it or, for entries flagged in NoBuffered, tells every client to make a
 * local copy; other clients just destroy their own instance.
 */
using UnityEngine;

public class SpawnThe : MonoBehaviour
{
    public GameObject[] ObjectsBase;
    public bool[] NoBuffered;
    bool Started;
    void Update()
    {
        // While Started is false, each frame schedules another Death call five seconds out, so the
        // object goes about five seconds after its first frame unless an RPC removes it sooner.
        if (!Started)
        {
            Invoke("Death", 5);
        }
    }

    void Death()
    {
        Destroy(gameObject);
    }

    [PunRPC]
    void Spawn(string Name)
    {
        if (PhotonNetwork.isMasterClient)
        {
            GameObject Spawner = null;
            int Id = 0;
            // Linear search by GameObject name where the first match wins; NoBuffered is indexed
            // in parallel, so it must be at least as long as ObjectsBase.
            for (int i = 0; i < ObjectsBase.Length; i++)
            {
                GameObject g = ObjectsBase[i];
                Id = i;
                if (g.name == Name)
                {
                    Spawner = g;
                    break;
                }
            }
            if (Spawner != null)
            {
                if (!NoBuffered[Id])
                {
                    // The last argument puts the object in PUN interest group 4.
                    PhotonNetwork.Instantiate(Spawner.name, transform.position, transform.rotation, 4);
                }
                else
                {
                    // Only the index is sent, so every client must hold ObjectsBase in the same
                    // order.
                    GetComponent<PhotonView>().RPC("SpawnOnAll", PhotonTargets.All, Id);
                }
            }
            else
            {
                Debug.LogError("Не был найден в списке " + Name);
            }
            PhotonNetwork.Destroy(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    [PunRPC]
    void Spawn2(string Name, PhotonPlayer parent)
    {
        if (PhotonNetwork.isMasterClient)
        {
            GameObject Spawner = null;
            int Id = 0;
            for (int i = 0; i < ObjectsBase.Length; i++)
            {
                GameObject g = ObjectsBase[i];
                Id = i;
                if (g.name == Name)
                {
                    Spawner = g;
                    break;
                }
            }
            if (Spawner != null)
            {
                if (!NoBuffered[Id])
                {
                    PhotonNetwork.Instantiate(Spawner.name, transform.position, transform.rotation, 4);
                }
                else
                {
                    GetComponent<PhotonView>().RPC("SpawnOnAll2", PhotonTargets.All, Id, parent);
                }

                PhotonNetwork.Destroy(gameObject);
            }
            else
            {
                Debug.Log("Не был найден в списке "+Name);
                PhotonNetwork.Destroy(gameObject);
            }
        }
        else
        {
            Destroy(gameObject);
        }
    }

    [PunRPC]
    void SpawnOnAll(int id)
    {
        Instantiate(ObjectsBase[id], transform.position, transform.rotation);
    }

    [PunRPC]
    void SpawnOnAll2(int id, PhotonPlayer parent)
    {
        Instantiate(ObjectsBase[id], transform.position, transform.rotation);
        Debug.Log("Error spawn");
    }

    
}
