/*
 * Fills a Dropdown's options with the list for the device's system language, taken from the
 * Translator2X entry whose Lang equals the code from Lang. Entries are matched by their code
 * rather than by position, so the Text array can be in any order. AutoUpdate clears and refills
 * the options when the language differs from the last one seen, and reschedules itself every
 * UpdateTime seconds while UseAutoUpdate is set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TranslatorDropdown : MonoBehaviour {
    private string OldLang;
    private Dropdown Txt;
    public GameObject HereText;
    public Translator2X[] Text;
    public bool Show = true;
    public float UpdateTime = 3;
    public bool UseAutoUpdate = true;

    /// <summary>
    /// Same mapping as Translator.Lang; unlisted languages give en.
    /// </summary>
    private string Lang() {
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
        // Only the Dropdown on this object is used; with HereText assigned, Txt stays unset and
        // AutoUpdate is never started.
        if (!HereText) {
            Txt = GetComponent<Dropdown>();
            AutoUpdate();
        }
    }

    private void AutoUpdate() {
        string CurLang = Lang();
        if (CurLang != OldLang) {
            // The options are cleared before the search, so with no matching entry, or with Show
            // off, the dropdown is left empty.
            Txt.ClearOptions();
            for (int i = 0; i < Text.Length; i++) {
                if (Text[i].Lang == CurLang) {
                    if (Show) {
                        // The array is copied into a new list because AddOptions takes a List.
                        Txt.AddOptions(new List<string>(Text[i].Values));
                    }
                    break;
                }
            }
            // Set even when no entry matched, so an unmatched language is not retried until it
            // changes.
            OldLang = CurLang;
        }
        if (UseAutoUpdate) {
            Invoke("AutoUpdate", UpdateTime);
        }
    }
}
[Serializable]
public class Translator2X {
    public string Lang;
    public string[] Values;

    public Translator2X(string l, string[] val) {
        Lang = l;
        Values = val;
    }
}
