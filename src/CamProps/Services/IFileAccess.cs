/*
 * Abstracts reading and writing a whole file as text.
 */
namespace Cyteno.CamProps.Services
{
    public interface IFileAccess
    {
        void WriteAllText(string filePath, string text);

        string ReadAllText(string filePath);
    }
}
