/// <summary>
/// Empty internal class with no members or use in this code.
/// </summary>
internal class ad{
}
