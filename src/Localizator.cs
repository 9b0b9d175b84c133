/*
 * Loads the tab-separated translations asset from Resources once, in the static constructor. s
 * finds the first entry with the key and returns its first value when the system language is
 * Russian, otherwise its second. Unknown keys come back unchanged. ParseTranslations appends to
 * the existing entries, so a second call duplicates keys.
 */
using UnityEngine;
using System.Collections.Generic;

public static class Localizator
{
    public class Trans
    {
        public string code;
        public string[] val;
        public Trans(string _code, string[] _val)
        {
            code = _code;
            val = _val;
        }
    }

    static Localizator()
    {
        translations = new Trans[0];
        ParseTranslations();
    }

    public static Trans[] translations;

    public static SystemLanguage GetLanguage()
    {
        return Application.systemLanguage;
    }

    public static string s(string key)
    {

        for (int i = 0; i < translations.Length; i++)
        {
            if (translations[i].code == key)
            {
                if (Localizator.GetLanguage() == SystemLanguage.Russian)
                    return translations[i].val[0];


                return translations[i].val[1];
            }
        }
        return key;
    }

    public static void ParseTranslations()
    {
        TextAsset Data = Resources.Load<TextAsset>("translations");
        if (Data != null)
        {
            List<Trans> trans = new List<Trans>();
            trans.AddRange(translations);
            string[] rows = Data.text.Split('\n');
            int col = 0;
            int colAdd = 0;
            for (int i = 0; i < rows.Length; i++)
            {
                string[] cols = rows[i].Trim().Split('\t');
                // Rows need at least four columns and a first column of two or more characters;
                // column 1 is the key and columns 2 and 3 are the values, with double quotes
                // stripped.
                if (cols.Length > 3)
                {
                    if (cols[0].Trim().Length > 1)
                    {
                        trans.Add(new Trans(cols[1].Trim().Replace("\"", string.Empty), new string[] { cols[2].Trim().Replace("\"", string.Empty), cols[3].Trim().Replace("\"", string.Empty) }));
                    }
                }
            }
            translations = trans.ToArray();
        }
    }

}
