/*
 * Static translation and font lookup. It works through one instance, found in the scene or loaded
 * from Resources as Dictionary. A key with no usable translation is returned unchanged.
 */
using System.Collections.Generic;
using UnityEngine;

public class LanguageManager : MonoBehaviour
{
    public enum Language 
    {
        FA,
        EN            
    }
    private static LanguageManager inst;
    public Font[] fonts;
    public Language currentLanguage;
    static int maxLanguage = 2;

    public List<Sentence> sentences = new List<Sentence>();

    private void Awake()
    {
        getInst();
    }

    /// <summary>
    /// Lazy lookup, so static calls made before Awake still find an instance.
    /// </summary>
    static void getInst()
    {
        if (inst == null)
        {
            inst = FindObjectOfType<LanguageManager>();
            if (inst == null)
            {
                inst = Resources.Load<LanguageManager>("Dictionary");
            }
        }
    }

    public static Font GetFont()
    {
        getInst();
        // The fonts are indexed by the enum's position, so FA uses slot 0 and EN uses slot 1.
        return inst.fonts[(int)inst.currentLanguage];
    }
    public static string Translate(string _str)
    {
        getInst();
        Sentence s = inst.sentences.Find(item => item.key == _str);
        // The first sentence with a matching key is used. Translations are picked by list
        // position, not by their language field, so the list order must follow the enum. A literal
        // backslash-n becomes a real line break.
        if (s != null && s.translates.Count >= maxLanguage - 1 && s.translates.Count > (int)inst.currentLanguage)
        {
            
            string res = s.translates[(int)inst.currentLanguage].translate;
            res = res.Replace("\\n", "\n");
            return res;
        }
        else
        {
            return _str;
        }
    }
    [System.Serializable]
    public class Sentence
    {
        public string key; 
        public List<Translate> translates = new List<Translate>();
        [System.Serializable]
        public class Translate 
        {
            public string translate;
            public Language language;
        }
       
    }
}
