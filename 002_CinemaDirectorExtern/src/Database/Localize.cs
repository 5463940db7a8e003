/*
 * Holds the current language in static fields. SetLanguage saves a new choice to PlayerPrefs and
 * makes it current. _oriLan keeps the starting value, so doesLanguageChanged reports any switch.
 */
using UnityEngine;

namespace Database
{
    public static class Localize
    {
        public static string KLanguagePrefsKey = "language_prefs_key";
        public static LanguageType _curLan = LanguageType.cht;
        /// <summary>
        /// Field initializers run in order, so this starts equal to cht.
        /// </summary>
        public static LanguageType _oriLan = _curLan;

        public static bool doesLanguageChanged
        {
            get
            {
                return _oriLan != _curLan;
            }
        }

        public static bool SetLanguage(LanguageType lan)
        {
            // Returns false for the same language without touching PlayerPrefs.
            if (lan == _curLan) return false;
            PlayerPrefs.SetInt(KLanguagePrefsKey, (int)lan);
            PlayerPrefs.Save();
            _curLan = lan;

            return true;
        }

        public static LanguageType language
        {
            get
            {
                return _curLan;
            }
        }

        public static LanguageType orignal
        {
            get
            {
                return _oriLan;
            }
        }
    }
}
