// Stand-in for the Persia text library: UIManager and IPersianCharacterMap import its namespace,
// and nothing of it is called, so it holds no members.
namespace Persia
{
    public static class Library { }
}
