/*
 * Holds one file path, set by the constructor and kept in a public field.
 */
using System.IO;
using System.IO.IsolatedStorage;
using System.Security.Cryptography;
using LiteDB;

namespace IQLogger.Integration
{
    public class FileIndex
    {

        public string Path;

        public FileIndex (string path)
        {
            Path = path;
        }

    }

    
}
