namespace Skill.Framework.Text
{
    /// <summary>
    /// A persian letter with its presentation forms. A letter that does not join the next one has
    /// no initial or medial form of its own, and one that joins neither side has only its isolated
    /// form.
    /// </summary>
    public class PersianCharacter
    {
        private char[] _Forms = new char[4];

        public PersianCharacter(char isolated, char final, char initial, char medial)
        {
            _Forms[(int)PersianCharacterForm.Isolated] = isolated;
            _Forms[(int)PersianCharacterForm.Final] = final;
            _Forms[(int)PersianCharacterForm.Initial] = initial;
            _Forms[(int)PersianCharacterForm.Medial] = medial;
        }

        /// <summary>
        /// Whether the letter joins the one after it.
        /// </summary>
        public bool JoinsNext { get { return _Forms[(int)PersianCharacterForm.Initial] != _Forms[(int)PersianCharacterForm.Isolated]; } }

        /// <summary>
        /// Whether the letter joins the one before it.
        /// </summary>
        public bool JoinsPrevious { get { return _Forms[(int)PersianCharacterForm.Final] != _Forms[(int)PersianCharacterForm.Isolated]; } }

        public char GetForm(PersianCharacterForm form)
        {
            return _Forms[(int)form];
        }
    }
}
