/*
 * Turns a selected language label into a localization file: on a selection change, if a
 * Localization instance exists, each mapping with that label sets its file as the current
 * language.
 */
using UnityEngine;

public class ChangeLanguageJD : MonoBehaviour
{
    public LanguageMapping[] m_languageFileMappings;

    [System.Serializable]
    public class LanguageMapping
    {
        public string language;
        public string languageFile;
    }

	void OnSelectionChange (string language)
    {
        if(Localization.instance != null)
        {
            foreach (LanguageMapping languageMap in m_languageFileMappings)
            {
                // With duplicate labels the last match wins; an unknown label leaves the language
                // unchanged.
                if(languageMap.language == language)
                {
                    Localization.instance.currentLanguage = languageMap.languageFile;
                }
            }
        }
	}
}
