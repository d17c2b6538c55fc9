/*
 * Holds a byte array and writes it unchanged to a file at a given path.
 */
using System.IO;

namespace torriNia
{
    public class Image
    {
        private readonly byte[] _value;

        public Image(byte[] value)
        {
            _value = value;
        }

        public void SaveFile(string fullpath)
        {
            File.WriteAllBytes(fullpath, _value);
        }
    }
}
