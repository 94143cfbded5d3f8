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
    }
}
