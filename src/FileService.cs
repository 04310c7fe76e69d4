/// <summary>
/// Reads the game's data files by name, without extension, through a FileReader.
/// </summary>
public static class FileService {
    private static readonly FileReader smFileReader = new ResourcesFileReader();

    public static string ReadFile(string filename) {
        return smFileReader.ReadFile(filename);
    }
}
