/*
 * Round-trips mixed Chinese and ASCII text through GZipUtil and checks that an empty string
 * compresses to null.
 */
using ValleTra;
using Xunit;

public class GZipUtilTests
{
    [Fact]
    public void CompressedStringDecompressesToTheSameText()
    {
        byte[] zipped = GZipUtil.GZipCompressString("弹幕 barrage 123");
        Assert.Equal("弹幕 barrage 123", GZipUtil.GZipDecompressString(zipped));
        Assert.Null(GZipUtil.GZipCompressString(""));
    }
}
