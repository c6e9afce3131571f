/*
 * Converts 0 to false and 1 to true, and throws for any other integer.
 */
using System;

public static class ExtensionInt {
    public static bool ToBool(this int integer) {
        if (integer == 0) return false;
        if (integer == 1) return true;

        throw new Exception();
    }
}
