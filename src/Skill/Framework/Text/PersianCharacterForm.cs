namespace Skill.Framework.Text
{
    /// <summary>
    /// Specifies the form that persian charecter can have.
    /// </summary>
    public enum PersianCharacterForm
    {
        /// <summary>
        /// The initial form of a character. 
        /// </summary>
        Initial,
        /// <summary>
        /// The medial form of a character. 
        /// </summary>
        Medial,
        /// <summary>
        /// The final form of a character. 
        /// </summary>
        Final,
        /// <summary>
        /// The isolated form of a character. 
        /// </summary>
        Isolated
    }

}
