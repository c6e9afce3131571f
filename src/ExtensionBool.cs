/// <summary>
/// Converts a bool to an int: true gives 1 and false gives 0.
/// </summary>
public static class ExtensionBool {
    public static int ToInt(this bool boolean) { return boolean ? 1 : 0; }
}
