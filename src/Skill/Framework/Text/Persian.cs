/*
 * Exposes one entry point that converts text through a Persian text converter, built lazily on the
 * first Convert call and then shared by later calls.
 */
using Skill.Framework.Text;
using UnityEngine;

namespace Skill.Framework.Text
{
    internal class CharInfo
    {
        public char SourceChar;
        public PersianCharacter Character;
        public PersianCharacterForm Form;
        public bool IsReversed;
    }

    public static class Persian
    {

        private static PersianTextConverter _Converter ;
        private static PersianCharacterMap _CharacterMap ;
       
         private static void CheckData()
         {
             // Only _Converter is tested, since the map is assigned first and only the converter
             // is read.
             if (_Converter == null)
             {
                _CharacterMap = new PersianCharacterMap(true);
                _Converter = new PersianTextConverter(_CharacterMap, 100);
             } 
         }

        public static string Convert(string text) { 
            CheckData();
            return _Converter.Convert(text); 
        } 
    }  
}
