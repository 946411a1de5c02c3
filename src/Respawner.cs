/*
 * Counts down and then respawns the player: offline by reloading the current level, online by
 * spawning the networked player prefab at a random spawn point tagged SpawnPoint.
 */
using UnityEngine;
using UnityEngine.UI;

public class Respawner : MonoBehaviour {
    public GameObject Player;
    public GameObject PlayerMP;
    public PhotonView View;
    public Text Timer;

    private int RespawnTime = 10;

    private void Start() {
        // Online, only the owner's copy counts down and spawns; offline, every copy does.
        if ((View.isMine && Virtual.inNetwork) || !Virtual.inNetwork) {
            UpdateTimer();
            Invoke("SpawnPlayer", 10);
        }
    }

    private void UpdateTimer() {
        Timer.text = string.Empty + RespawnTime;
        // Shows 10, then 9, 8 and so on, one step per second.
        RespawnTime -= 1;
        Invoke("UpdateTimer", 1f);
    }

    private void SpawnPlayer() {
        GameObject[] SpawnPoints = GameObject.FindGameObjectsWithTag("SpawnPoint");
        // The upper bound is exclusive, so with three spawn points the index is 0, 1 or 2.
        int SpawnRandom = Random.Range(0, SpawnPoints.Length);
        if (!Virtual.inNetwork) {
            Application.LoadLevel(Application.loadedLevelName);
        } else {
            PhotonNetwork.Instantiate(PlayerMP.name, SpawnPoints[SpawnRandom].transform.position, SpawnPoints[SpawnRandom].transform.rotation, 0);
        }
        Virtual.Destroy(this.gameObject);
    }
}
