using System.Collections.Generic;

public static class Utils {
    /// <summary>
    /// Grows the list with default values until it holds at least size items; never shrinks it.
    /// </summary>
    public static void ResizeUpwards<T>(ref List<T> list, int size) {
        while (list.Count < size) {
            list.Add(default(T));
        }
    }
}
