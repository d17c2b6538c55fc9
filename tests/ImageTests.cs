/*
 * Checks that Image.SaveFile writes exactly the given bytes and replaces an existing file whole.
 */
using System.IO;
using torriNia;
using Xunit;

namespace torriNia.Tests
{
    public class ImageTests
    {
        [Fact]
        public void SaveFileWritesTheBytesAndReplacesAnExistingFile()
        {
            string path = Path.GetTempFileName();
            try
            {
                // Five old bytes against three new ones: a write that kept the old tail would read
                // 1, 2, 3, 9, 9.
                File.WriteAllBytes(path, new byte[] {9, 9, 9, 9, 9});

                new Image(new byte[] {1, 2, 3}).SaveFile(path);

                Assert.Equal(new byte[] {1, 2, 3}, File.ReadAllBytes(path));
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
