using System.Collections.Generic;

namespace Skill.Framework.Text
{
    /// <summary>
    /// Maps each persian letter to its presentation forms (Unicode Arabic Presentation Forms-A and
    /// B). With includeArabic, the arabic letters that persian writes otherwise (kaf, yeh, alef
    /// maksura, teh marbuta) are mapped as well; without it they are left as they are. An alef that
    /// follows a lam maps to their ligature.
    /// </summary>
    public class PersianCharacterMap : IPersianCharacterMap
    {
        // letter, first presentation form, number of forms (isolated, final, initial, medial).
        private static readonly int[,] _Persian = {
            {0x0621, 0xFE80, 1}, {0x0622, 0xFE81, 2}, {0x0623, 0xFE83, 2}, {0x0624, 0xFE85, 2},
            {0x0625, 0xFE87, 2}, {0x0626, 0xFE89, 4}, {0x0627, 0xFE8D, 2}, {0x0628, 0xFE8F, 4},
            {0x067E, 0xFB56, 4}, {0x062A, 0xFE95, 4}, {0x062B, 0xFE99, 4}, {0x062C, 0xFE9D, 4},
            {0x0686, 0xFB7A, 4}, {0x062D, 0xFEA1, 4}, {0x062E, 0xFEA5, 4}, {0x062F, 0xFEA9, 2},
            {0x0630, 0xFEAB, 2}, {0x0631, 0xFEAD, 2}, {0x0632, 0xFEAF, 2}, {0x0698, 0xFB8A, 2},
            {0x0633, 0xFEB1, 4}, {0x0634, 0xFEB5, 4}, {0x0635, 0xFEB9, 4}, {0x0636, 0xFEBD, 4},
            {0x0637, 0xFEC1, 4}, {0x0638, 0xFEC5, 4}, {0x0639, 0xFEC9, 4}, {0x063A, 0xFECD, 4},
            {0x0641, 0xFED1, 4}, {0x0642, 0xFED5, 4}, {0x06A9, 0xFB8E, 4}, {0x06AF, 0xFB92, 4},
            {0x0644, 0xFEDD, 4}, {0x0645, 0xFEE1, 4}, {0x0646, 0xFEE5, 4}, {0x0648, 0xFEED, 2},
            {0x0647, 0xFEE9, 4}, {0x06CC, 0xFBFC, 4}
        };

        private static readonly int[,] _Arabic = {
            {0x0643, 0xFED9, 4}, {0x064A, 0xFEF1, 4}, {0x0649, 0xFEEF, 2}, {0x0629, 0xFE93, 2}
        };

        // alef after a lam, first form of the lam-alef ligature, number of forms.
        private static readonly int[,] _LamAlef = {
            {0x0622, 0xFEF5, 2}, {0x0623, 0xFEF7, 2}, {0x0625, 0xFEF9, 2}, {0x0627, 0xFEFB, 2}
        };

        private Dictionary<char, PersianCharacter> _Map = new Dictionary<char, PersianCharacter>();
        private Dictionary<char, PersianCharacter> _LamAlefMap = new Dictionary<char, PersianCharacter>();

        public PersianCharacterMap(bool includeArabic)
        {
            Add(_Persian, _Map);
            if (includeArabic)
                Add(_Arabic, _Map);
            Add(_LamAlef, _LamAlefMap);
        }

        private void Add(int[,] letters, Dictionary<char, PersianCharacter> map)
        {
            for (int i = 0; i < letters.GetLength(0); i++)
            {
                char first = (char)letters[i, 1];
                int count = letters[i, 2];
                char final = count > 1 ? (char)(first + 1) : first;
                map[(char)letters[i, 0]] = count > 2
                    ? new PersianCharacter(first, final, (char)(first + 2), (char)(first + 3))
                    : new PersianCharacter(first, final, first, final);
            }
        }

        public PersianCharacter GetMappedCharacter(char c)
        {
            PersianCharacter result;
            return _Map.TryGetValue(c, out result) ? result : null;
        }

        public PersianCharacter GetLamAlef(char alef)
        {
            PersianCharacter result;
            return _LamAlefMap.TryGetValue(alef, out result) ? result : null;
        }
    }
}
