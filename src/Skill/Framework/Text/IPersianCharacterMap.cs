using Persia;
namespace Skill.Framework.Text
{
    /// <summary>
    /// Defines the methods to get persian character map.
    /// </summary>
    public interface IPersianCharacterMap
    {
        /// <summary>
        /// Determines the corresponding charecter of the specified <see cref="System.Char" />.
        /// </summary>
        /// <param name="c">The c.</param>
        /// <returns>Equivalent persian character, if not return null. </returns>
        PersianCharacter GetMappedCharacter(char c);

        /// <summary>
        /// Determines the ligature that a lam forms with the specified alef.
        /// </summary>
        /// <param name="alef">The letter after a lam.</param>
        /// <returns>The lam-alef ligature, if not return null. </returns>
        PersianCharacter GetLamAlef(char alef);
    }
}
