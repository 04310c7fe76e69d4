/// <summary>
/// Declares one method that returns a string for a given filename.
/// </summary>
public interface FileReader
{
    string ReadFile(string filename);
}
