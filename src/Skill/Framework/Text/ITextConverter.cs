namespace Skill.Framework.Text
{
    /// <summary>
    /// Converts string ot persian string with specific rule.
    /// </summary>
    public interface ITextConverter
    {
        /// <summary>
        /// Converts the specified source.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <returns>Corresponding persian string.</returns>
        string Convert(string source);

    }
}
