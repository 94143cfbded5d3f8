/*
 * Convert splits the text at each '\n', and ConvertLine rebuilds each line in three passes over
 * the shared _Chars buffer. The first pass records each character with its mapped letter and
 * whether it is reversed. The second picks each letter's form and settles which spaces and signs
 * stay inside a latin run. The third writes the line back to front, and the buffer is cleared at
 * the start of each line.
 */
using System.Collections.Generic;
using System.Text;

namespace Skill.Framework.Text
{
    /// <summary>
    /// Shapes persian text for a left-to-right Text: each letter takes the form its neighbours call
    /// for, then each line is reversed, while runs of latin letters and digits keep their reading
    /// order.
    /// </summary>
    public class PersianTextConverter : ITextConverter
    {
        private IPersianCharacterMap _Map;
        private List<CharInfo> _Chars;

        /// <param name="map">The letters and their forms.</param>
        /// <param name="capacity">The line length the converter's buffer is first made for.</param>
        public PersianTextConverter(IPersianCharacterMap map, int capacity)
        {
            _Map = map;
            _Chars = new List<CharInfo>(capacity);
        }

        public string Convert(string source)
        {
            // Null and empty strings come back as given.
            if (string.IsNullOrEmpty(source))
                return source;
            string[] lines = source.Split('\n');
            for (int i = 0; i < lines.Length; i++)
                lines[i] = ConvertLine(lines[i]);
            return string.Join("\n", lines);
        }

        private static bool IsLeftToRight(char c)
        {
            // Digits of any script count, persian ones too, as do letters below U+0590, where the
            // Hebrew block starts, so latin, greek and cyrillic letters read left to right and
            // persian letters do not.
            return char.IsDigit(c) || (c < 0x0590 && char.IsLetter(c));
        }

        private string ConvertLine(string line)
        {
            _Chars.Clear();
            foreach (char c in line)
            {
                // A lam and the alef after it become one letter, their ligature, in the lam's place.
                int last = _Chars.Count - 1;
                // The merged entry keeps the alef as its SourceChar, so a second alef right after
                // it is not merged again.
                PersianCharacter lamAlef = last >= 0 && _Chars[last].SourceChar == '\u0644' ? _Map.GetLamAlef(c) : null;
                if (lamAlef != null)
                    _Chars[last] = new CharInfo { SourceChar = c, Character = lamAlef, IsReversed = true };
                else
                    _Chars.Add(new CharInfo { SourceChar = c, Character = _Map.GetMappedCharacter(c), IsReversed = !IsLeftToRight(c) });
            }

            for (int i = 0; i < _Chars.Count; i++)
            {
                CharInfo info = _Chars[i];
                if (info.Character != null)
                {
                    PersianCharacter prev = i > 0 ? _Chars[i - 1].Character : null;
                    PersianCharacter next = i < _Chars.Count - 1 ? _Chars[i + 1].Character : null;
                    // A join needs both letters to allow it, and an unmapped neighbour such as a
                    // space, latin letter or sign breaks it. A beh between two behs is medial,
                    // while a beh before an alef is initial, since alef has no initial form of its
                    // own.
                    bool joinPrev = info.Character.JoinsPrevious && prev != null && prev.JoinsNext;
                    bool joinNext = info.Character.JoinsNext && next != null && next.JoinsPrevious;
                    info.Form = joinPrev ? (joinNext ? PersianCharacterForm.Medial : PersianCharacterForm.Final)
                        : (joinNext ? PersianCharacterForm.Initial : PersianCharacterForm.Isolated);
                }
                else if (info.IsReversed && !char.IsLetter(info.SourceChar))
                {
                    // A space or sign between two latin runs stays inside the run.
                    int before = i - 1, after = i + 1;
                    while (before >= 0 && !char.IsLetterOrDigit(_Chars[before].SourceChar)) before--;
                    while (after < _Chars.Count && !char.IsLetterOrDigit(_Chars[after].SourceChar)) after++;
                    // Stays unreversed only with an unreversed letter or digit before it and a
                    // latin letter or digit after it, skipping other signs: in "ab, cd" the comma
                    // and space keep their place.
                    info.IsReversed = !(before >= 0 && after < _Chars.Count && !_Chars[before].IsReversed && IsLeftToRight(_Chars[after].SourceChar));
                }
            }

            StringBuilder result = new StringBuilder(_Chars.Count);
            int end = _Chars.Count - 1;
            // From the end, each reversed entry is emitted alone and each unreversed run is copied
            // in its own order: "ab", a space, then persian letters P Q gives shaped Q, P, the
            // space, "ab".
            while (end >= 0)
            {
                if (_Chars[end].IsReversed)
                {
                    result.Append(Shape(_Chars[end]));
                    end--;
                    continue;
                }
                int start = end;
                while (start > 0 && !_Chars[start - 1].IsReversed)
                    start--;
                for (int i = start; i <= end; i++)
                    result.Append(_Chars[i].SourceChar);
                end = start - 1;
            }
            return result.ToString();
        }

        private static char Shape(CharInfo info)
        {
            if (info.Character != null)
                return info.Character.GetForm(info.Form);
            switch (info.SourceChar)
            {
                // Only parentheses and square brackets are swapped; braces and other signs are
                // kept as they are.
                case '(': return ')';
                case ')': return '(';
                case '[': return ']';
                case ']': return '[';
                default: return info.SourceChar;
            }
        }
    }
}
