/*
 * Fills an empty PlayerImg with the Google Play player's icon and shows the player's name, hiding
 * All while no player with an icon is available; GetAvatar can download an image into
 * Virtual.Avatar.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ProfileControl : MonoBehaviour {
    public Image PlayerImg;
    public Text Username;
    public GameObject All;
    private Sprite nSprite;
    private bool hasAvatar;
    private bool getingNaw;

    private void Start() {
        nSprite = PlayerImg.sprite;
        if (Virtual.Avatar != null) {
            hasAvatar = true;
        }
    }

    private void Update() {
        if (PlayerImg.sprite == null) {
            if (SA_Singleton<GooglePlayManager>.Instance.player != null && SA_Singleton<GooglePlayManager>.Instance.player.hasIconImage) {
                All.SetActive(true);
                // The rect is sized from Virtual.Native.Sprite rather than from the icon texture,
                // and Vector2.zero puts the pivot at the bottom-left corner.
                PlayerImg.sprite = Sprite.Create(SA_Singleton<GooglePlayManager>.Instance.player.icon, new Rect(0, 0, Virtual.Native.Sprite.width, Virtual.Native.Sprite.height), Vector2.zero);
                Username.text = SA_Singleton<GooglePlayManager>.Instance.player.name;
            } else {
                All.SetActive(false);
            }
        }
    }

    private IEnumerator GetAvatar(string uri) {
        getingNaw = true;
        WWW www = new WWW(uri);
        // Waits until the download finishes before loading it into Virtual.Avatar.
        yield return www;
        www.LoadImageIntoTexture(Virtual.Avatar);
        hasAvatar = true;
    }
}
