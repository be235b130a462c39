using System.IO;

namespace Cyteno.CamProps.Services;

/// <summary>
/// Reads and writes whole text files on the file system.
/// </summary>
public class FileAccess : IFileAccess
{
    public void WriteAllText( string filePath, string text )
    {
        File.WriteAllText( filePath, text );
    }

    public string ReadAllText( string filePath )
    {
        return File.ReadAllText( filePath );
    }
}
