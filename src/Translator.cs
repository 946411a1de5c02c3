/*
 * Shows one string chosen by the device's system language in a Text or TextMesh component, on this
 * object or on HereText, and keeps that string in LastText. Lang maps the system language to a
 * code. The code's position in Langs picks the entry at the same position in Text, and OldLang
 * skips the work while the language is unchanged. Start runs the lookup once, or repeats it every
 * UpdateTime seconds when UseAutoUpdate is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class Translator : MonoBehaviour {
    public string LastText;
    private string OldLang;
    private Text Txt;
    private TextMesh TxtMesh;
    public GameObject HereText;
    /// <summary>
    /// Order matters: Text[i] is the string for Langs[i], so both arrays must stay in the same
    /// order; Russian, for example, is at index 1 and reads Text[1].
    /// </summary>
    public string[] Langs = { "en", "ru", "sq", "ar", "hy", "az", "af", "eu", "be", "bg", "bs", "cy", "vi", "hu", "ht", "gl", "nl", "el", "ka", "da", "he", "id", "ga", "it", "is", "es", "ca", "kk", "ky", "zh", "ko", "la", "lv", "lt", "mg", "ms", "mt", "mk", "mn", "de", "no", "fa", "pl", "pt", "ro", "sr", "sk", "sl", "sw", "tg", "th", "tl", "tt", "tr", "uz", "uk", "fi", "fr", "hr", "cs", "sv", "et", "ja" };
    public string[] Text = new string[23];
    public bool Show = true;
    public float UpdateTime = 3;
    public bool UseAutoUpdate = true;

    private string Lang() {
        // Languages without a case here, and Unknown, fall back to English; SerboCroatian maps to
        // hr.
        SystemLanguage lang = Application.systemLanguage;
        switch (lang) {
            case SystemLanguage.Afrikaans: return "af";
            case SystemLanguage.Arabic: return "ar";
            case SystemLanguage.Basque: return "eu";
            case SystemLanguage.Belarusian: return "be";
            case SystemLanguage.Bulgarian: return "bg";
            case SystemLanguage.Catalan: return "ca";
            case SystemLanguage.SerboCroatian: return "hr";
            case SystemLanguage.Czech: return "cs";
            case SystemLanguage.Chinese: return "zh";
            case SystemLanguage.Danish: return "da";
            case SystemLanguage.Dutch: return "nl";
            case SystemLanguage.English: return "en";
            case SystemLanguage.Estonian: return "et";
            case SystemLanguage.Finnish: return "fi";
            case SystemLanguage.French: return "fr";
            case SystemLanguage.German: return "de";
            case SystemLanguage.Greek: return "el";
            case SystemLanguage.Hebrew: return "he";
            case SystemLanguage.Hungarian: return "hu";
            case SystemLanguage.Icelandic: return "is";
            case SystemLanguage.Indonesian: return "id";
            case SystemLanguage.Italian: return "it";
            case SystemLanguage.Japanese: return "ja";
            case SystemLanguage.Korean: return "ko";
            case SystemLanguage.Latvian: return "lv";
            case SystemLanguage.Lithuanian: return "lt";
            case SystemLanguage.Norwegian: return "no";
            case SystemLanguage.Polish: return "pl";
            case SystemLanguage.Portuguese: return "pt";
            case SystemLanguage.Romanian: return "ro";
            case SystemLanguage.Russian: return "ru";
            case SystemLanguage.Spanish: return "es";
            case SystemLanguage.Slovak: return "sk";
            case SystemLanguage.Slovenian: return "sl";
            case SystemLanguage.Swedish: return "sv";
            case SystemLanguage.Thai: return "th";
            case SystemLanguage.Turkish: return "tr";
            case SystemLanguage.Ukrainian: return "uk";
            case SystemLanguage.Unknown: return "en";
            default: return "en";
        }
    }
    private void Start() {
        // With HereText unassigned, the components are looked up on this object; either may be
        // missing, and Txt is used when both exist.
        if (!HereText) {
            Txt = GetComponent<Text>();
            TxtMesh = GetComponent<TextMesh>();
        } else {
            Txt = HereText.GetComponent<Text>();
            TxtMesh = HereText.GetComponent<TextMesh>();
        }
        // AutoUpdateRepeating re-checks every UpdateTime seconds. AutoUpdate checks only once.
        if (UseAutoUpdate) {
            AutoUpdateRepeating();
        } else {
            AutoUpdate();
        }
    }

    private void AutoUpdateRepeating() {
        string CurLang = Lang();
        // OldLang starts null, so the first call always searches; later calls search only after
        // the system language changes.
        if (CurLang != OldLang) {
            for (int i = 0; i < Langs.Length; i++) {
                if (Langs[i] == CurLang) {
                    // With Show off, LastText is still updated but the visible text is left as it
                    // was.
                    if (Show) {
                        if (Txt) {
                            // Concatenating with string.Empty turns a null entry into empty text.
                            Txt.text = string.Empty + Text[i];
                        } else if (TxtMesh) {
                            TxtMesh.text = string.Empty + Text[i];
                        }
                    }
                    LastText = Text[i];
                    // OldLang is set only on a match, so a code missing from Langs is searched
                    // again on every call.
                    OldLang = CurLang;
                    break;
                }
            }
        }
        // Scheduled after every check, matched or not, so the check keeps repeating while the
        // component exists.
        Invoke("AutoUpdateRepeating", UpdateTime);
    }

    /// <summary>
    /// Same lookup as AutoUpdateRepeating, run once without rescheduling.
    /// </summary>
    private void AutoUpdate() {
        string CurLang = Lang();
        if (CurLang != OldLang) {
            for (int i = 0; i < Langs.Length; i++) {
                if (Langs[i] == CurLang) {
                    if (Show) {
                        if (Txt) {
                            Txt.text = string.Empty + Text[i];
                        } else if (TxtMesh) {
                            TxtMesh.text = string.Empty + Text[i];
                        }
                    }
                    LastText = Text[i];
                    OldLang = CurLang;
                    break;
                }
            }
        }
    }
}
