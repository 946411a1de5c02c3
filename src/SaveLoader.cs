/*
 * Keeps the two save records for the whole session. Awake registers the loader as Virtual.Save,
 * keeps it across scene loads and replaces each record from its JSON file in the persistent data
 * folder. SaveGaranted writes both files back, and quitting calls it.
 */
using System.IO;
using UnityEngine;

public class SaveLoader : MonoBehaviour
{
    public SaveInfo Save;
    public GarantedSave GarantedSave;

    string SavePath
    {
        get { return Application.persistentDataPath + "/Save.ks"; }
    }

    string GarantedPath
    {
        get { return Application.persistentDataPath + "/GarantedSave.ks"; }
    }

    void Awake()
    {
        Virtual.Save = this;
        DontDestroyOnLoad(gameObject);
        if (File.Exists(SavePath))
        {
            // A missing file leaves the field as it was assigned.
            Save = JsonUtility.FromJson<SaveInfo>(File.ReadAllText(SavePath));
        }
        if (File.Exists(GarantedPath))
        {
            GarantedSave = JsonUtility.FromJson<GarantedSave>(File.ReadAllText(GarantedPath));
        }
    }

    public void SaveGaranted()
    {
        File.WriteAllText(SavePath, JsonUtility.ToJson(Save));
        File.WriteAllText(GarantedPath, JsonUtility.ToJson(GarantedSave));
    }

    void OnApplicationQuit()
    {
        SaveGaranted();
    }
}
