/*
 * Round-trips a temporary directory through CompressUtils.ListFiles, called by reflection: true
 * compresses, then false decompresses. The files hold random bytes, highly repetitive UTF-8 text
 * in a subdirectory, and zero bytes. This exercises recursion, incompressible data and empty
 * input.
 */
using System;
using System.IO;
using System.Reflection;
using Xunit;

public class CompressUtilsTests
{
    [Fact]
    public void CompressedDirectoryDecompressesToTheSameBytes()
    {
        string dir = Path.Combine(Path.GetTempPath(), "lzma-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Path.Combine(dir, "sub"));
        var rng = new Random(7);
        byte[] noise = new byte[70000];
        rng.NextBytes(noise);
        byte[] text = System.Text.Encoding.UTF8.GetBytes(string.Concat(System.Linq.Enumerable.Repeat("bundle 弹幕 ", 5000)));
        File.WriteAllBytes(Path.Combine(dir, "a.unity3d"), noise);
        File.WriteAllBytes(Path.Combine(dir, "sub", "b.manifest"), text);
        File.WriteAllBytes(Path.Combine(dir, "c.meta"), new byte[0]);
        try
        {
            // Passing true makes a missing type fail here instead of as a null reference at the
            // call.
            MethodInfo listFiles = Type.GetType("Assets.Scripts.Utils._7zip.CompressUtils, Assembly-CSharp", true)
                .GetMethod("ListFiles", BindingFlags.Public | BindingFlags.Static);
            listFiles.Invoke(null, new object[] { new DirectoryInfo(dir), true });
            // Compressing replaces each file with a .iqzip sibling; the repeated text must shrink
            // below a tenth of its size.
            Assert.False(File.Exists(Path.Combine(dir, "a.unity3d")));
            Assert.True(new FileInfo(Path.Combine(dir, "sub", "b.manifest.iqzip")).Length < text.Length / 10);

            listFiles.Invoke(null, new object[] { new DirectoryInfo(dir), false });
            Assert.Equal(noise, File.ReadAllBytes(Path.Combine(dir, "a.unity3d")));
            Assert.Equal(text, File.ReadAllBytes(Path.Combine(dir, "sub", "b.manifest")));
            Assert.Empty(File.ReadAllBytes(Path.Combine(dir, "c.meta")));
            // After decompressing, no .iqzip file is left anywhere in the tree.
            Assert.Empty(Directory.GetFiles(dir, "*.iqzip", SearchOption.AllDirectories));
        }
        finally
        {
            Directory.Delete(dir, true);
        }
    }
}
