/*
 * Writes a PNG of the screen into a Rendered folder under Application.dataPath, or into its
 * AddFolder subfolder. A capture happens on the Tab key, whenever screenshot is set, or one second
 * after start if screenshot began set. The image is either read back and encoded here or left to
 * Application.CaptureScreenshot, and the file is named from Name plus a random or running number.
 */
using System; 
using System.IO; 
using UnityEngine;

public class SaveTOPNG : MonoBehaviour { 
    public RenderTexture texture;
    public bool screenshot;
    public string Name;
    private string FileName;
    public int curId = 1;
    public bool RandomID;
    public bool AddcurId;
    public string AddFolder;
    public bool OnlyScreenshot;
    void Start() {
        QualitySettings.antiAliasing = 8;
        QualitySettings.anisotropicFiltering = AnisotropicFiltering.ForceEnable;
        if (screenshot) {
            // The flag is cleared before Update can see it, so the startup capture happens once,
            // one second later, instead of on the first frame.
            screenshot = false;
            Invoke("DoScreenShoot", 1);
        }
    }
    void Update(){
        if (Input.GetKeyDown(KeyCode.Tab)) {
            screenshot = true;
        }
        // Setting screenshot from the inspector or other code triggers a capture on the next
        // Update, and DoScreenShoot clears it again.
        if (screenshot) {
            DoScreenShoot();
        }
    }
    void DoScreenShoot(){
        // The folder is created before writing because neither File.WriteAllBytes nor
        // CaptureScreenshot creates it.
        if (AddFolder != string.Empty) {
            if (!Directory.Exists(Application.dataPath + "/The project warfare/Rendered/" + AddFolder + "/")) {
                Directory.CreateDirectory(Application.dataPath + "/The project warfare/Rendered/" + AddFolder + "/");
            }
        } else if (!Directory.Exists(Application.dataPath + "/The project warfare/Rendered/")) {
            Directory.CreateDirectory(Application.dataPath + "/The project warfare/Rendered/");
        }
        if (!OnlyScreenshot) {
            // Covers the whole screen, for example 1920x1080.
            Texture2D tex = new Texture2D (Screen.width, Screen.height);
            // Copies the current render target into the texture at its origin, and Apply uploads
            // the pixels before encoding.
            tex.ReadPixels(new Rect (0, 0, Screen.width, Screen.height), 0, 0);
            tex.Apply();
            // Encode texture into PNG 
            byte[] bytes = tex.EncodeToPNG();
            Destroy(tex);
            if (RandomID) {
                // The int overload of Range excludes its upper bound, so the suffix runs from 0 to
                // 254, for example Shot17. A repeated number overwrites the earlier file.
                FileName = Name + UnityEngine.Random.Range(0, 255);
            } else if (AddcurId) {
                // With curId 3 and Name Shot this gives "Shot (3)".
                FileName = Name + " (" + curId + ")";
            } else {
                FileName = Name;
            }
            if (AddFolder != string.Empty) {
                File.WriteAllBytes(Application.dataPath + "/The project warfare/Rendered/" + AddFolder + "/" + FileName + ".png", bytes);
            } else {
                File.WriteAllBytes(Application.dataPath + "/The project warfare/Rendered/" + FileName + ".png", bytes);
            }
            Debug.Log(string.Empty + Application.dataPath + "/The project warfare/Rendered/" + AddFolder + "/" + FileName + ".png");
        } else {
            if (RandomID) {
                FileName = Name + UnityEngine.Random.Range(0, 255);
            } else if (AddcurId) {
                FileName = Name + " (" + curId + ")";
            } else {
                FileName = Name;
            }
            if (AddFolder != string.Empty) {
                Application.CaptureScreenshot(Application.dataPath + "/The project warfare/Rendered/" + AddFolder + "/" + FileName + ".png");
            } else {
                Application.CaptureScreenshot(Application.dataPath + "/The project warfare/Rendered/" + FileName + ".png");
            }

        }
        // Incremented after every capture, whichever naming mode is used.
        curId++;
        screenshot = false;
    } 
}
