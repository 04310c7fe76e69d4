using System;

public static class SkinUtils {
    /// <summary>
    /// Throws on a name that is no Skin, which SkinState relies on to fall back to Default.
    /// </summary>
    public static Skin SkinFromSkinName(string skinName) {
        return (Skin)Enum.Parse(typeof(Skin), skinName);
    }
}
