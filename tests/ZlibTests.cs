/*
 * xUnit checks of ZlibHelper, Uncompress and ZLIB.Exception. One 40000-byte sample is compressed
 * once, and its stream is checked with .NET's ZLibStream as an outside reader. A copy cut in half
 * and a copy with its last byte inverted drive the fault cases for both the byte-array helpers and
 * ZUncompress.
 */
using System.IO;
using System.IO.Compression;
using System.Linq;
using ComponentAce.Compression.Libs.zlib;
using Xunit;
using zlib;

public class ZlibTests
{
	// 40000 letters from eight, so that both the data and its zlib stream span several 4096-byte chunks.
	static readonly byte[] Data = Enumerable.Range(0, 40000).Select(i => (byte)('a' + ((uint)(i * i) * 2654435761u >> 29))).ToArray();
	/// <summary>
	/// Packed comes from the CompressData under test, and every sample below is derived from it.
	/// </summary>
	static readonly byte[] Packed = ZlibHelper.CompressData(Data);
	static readonly byte[] Cut = Packed.Take(Packed.Length / 2).ToArray();
	/// <summary>
	/// A zlib stream ends in its Adler-32 check, so all data inflates before the fault.
	/// UnCompressData still returns all 40000 bytes, while ZUncompress gives -3.
	/// </summary>
	static readonly byte[] BadCheck = Packed.Take(Packed.Length - 1).Append((byte)~Packed[^1]).ToArray();
	static readonly byte[] NeedsDictionary = { 0x78, 0xF9, 0, 0, 0, 1, 0x03, 0x00 };

	/// <summary>
	/// ReadWithZLibStream decodes with System.IO.Compression, so the output is checked by a reader
	/// that does not use the helpers.
	/// </summary>
	static byte[] ReadWithZLibStream(byte[] packed)
	{
		MemoryStream output = new MemoryStream();
		new ZLibStream(new MemoryStream(packed), CompressionMode.Decompress).CopyTo(output);
		return output.ToArray();
	}

	/// <summary>
	/// These fields hold the buffer and length that ZUncompress changed by ref, so a test can
	/// inspect them after the call.
	/// </summary>
	byte[] dest;

	int destLen;

	int ZUncompress(byte[] source, int sourceLen, int destLen)
	{
		dest = new byte[destLen];
		this.destLen = destLen;
		return Uncompress.ZUncompress(ref dest, ref this.destLen, ref source, sourceLen);
	}

	[Fact]
	public void CompressData_GivesAStreamAnyZlibReads()
	{
		// More than 4096 bytes means the stream fills several of ZOutputStream's 4096-byte output
		// chunks.
		Assert.True(Packed.Length > 4096 && Packed[0] == 0x78 && Packed[1] == 0x9C);
		Assert.Equal(Data, ReadWithZLibStream(Packed));
		Assert.Equal(new byte[] { 0x78, 0x9C, 0x03, 0, 0, 0, 0, 0x01 }, ZlibHelper.CompressData(new byte[0]));
	}

	[Fact]
	public void UnCompressData_GivesTheOriginalBack()
	{
		Assert.Equal(Data, ZlibHelper.UnCompressData(Packed));
		Assert.Empty(ZlibHelper.UnCompressData(new byte[0]));
	}

	[Fact]
	public void UnCompressData_ReturnsWhatWasInflatedBeforeAFault()
	{
		Assert.Equal(Data, ZlibHelper.UnCompressData(BadCheck));
		byte[] part = ZlibHelper.UnCompressData(Cut);
		Assert.True(part.Length > 0 && part.Length < Data.Length);
		Assert.Equal(Data.Take(part.Length), part);
		Assert.Empty(ZlibHelper.UnCompressData(new byte[] { 1, 2, 3, 4 }));
		Assert.Empty(ZlibHelper.UnCompressData(NeedsDictionary));
	}

	[Fact]
	public void CompressFile_AndUnCompressFile_ReplaceAnOldOutput()
	{
		string dir = Directory.CreateTempSubdirectory().FullName;
		string plain = Path.Combine(dir, "a"), packed = Path.Combine(dir, "a.z"), restored = Path.Combine(dir, "a.out");
		File.WriteAllBytes(plain, Data);
		// Both outputs start at 100000 bytes, longer than anything written later. The equality
		// checks pass only if the old content is replaced rather than partly overwritten.
		File.WriteAllBytes(packed, new byte[100000]);
		File.WriteAllBytes(restored, new byte[100000]);
		Assert.True(ZlibHelper.CompressFile(plain, packed));
		Assert.Equal(Data, ReadWithZLibStream(File.ReadAllBytes(packed)));
		Assert.True(ZlibHelper.UnCompressFile(packed, restored));
		Assert.Equal(Data, File.ReadAllBytes(restored));
	}

	[Fact]
	public void FileJobs_GiveFalseForAMissingInputOrAnOutputThatCannotBeWritten()
	{
		string dir = Directory.CreateTempSubdirectory().FullName;
		// The directory "no" is never created, so writing to this path fails.
		string missing = Path.Combine(dir, "missing"), unwritable = Path.Combine(dir, "no", "out");
		Assert.False(ZlibHelper.CompressFile(missing, Path.Combine(dir, "a.z")));
		Assert.False(ZlibHelper.UnCompressFile(missing, Path.Combine(dir, "a.out")));
		Assert.False(ZlibHelper.CompressData(Data, unwritable));
		Assert.False(ZlibHelper.UnCompressData(Packed, unwritable));
	}

	[Fact]
	public void ZUncompress_InflatesIntoTheCallersBuffer()
	{
		// Ten spare bytes of room; destLen comes back as 40000, the count actually inflated.
		Assert.Equal(0, ZUncompress(Packed, Packed.Length, Data.Length + 10));
		Assert.Equal(Data, dest.Take(destLen));
		Assert.Equal(Data.Length, destLen);
		Assert.Equal(0, ZUncompress(ZlibHelper.CompressData(new byte[0]), 8, 0));
		// With a sourceLen of 0 the call still returns 0 and reports 0 bytes.
		Assert.Equal(0, ZUncompress(Packed, 0, 10));
		Assert.Equal(0, destLen);
	}

	[Fact]
	public void ZUncompress_GivesDataErrorForAStreamItCannotFinish()
	{
		Assert.Equal(-3, ZUncompress(BadCheck, BadCheck.Length, Data.Length));
		Assert.Equal(-3, ZUncompress(Cut, Cut.Length, Data.Length));
		Assert.Equal(-3, ZUncompress(NeedsDictionary, NeedsDictionary.Length, 10));
		// One byte too little room is reported as -3 as well.
		Assert.Equal(-3, ZUncompress(Packed, Packed.Length, Data.Length - 1));
	}

	[Fact]
	public void Exception_NamesThreeZlibErrors()
	{
		Assert.Equal("ZLIB: Z_MEM_ERROR", new ZLIB.Exception(-4).Message);
		Assert.Equal("ZLIB: Z_BUF_ERROR", new ZLIB.Exception(-5).Message);
		Assert.Equal("ZLIB: Z_STREAM_ERROR", new ZLIB.Exception(-2).Message);
		// Only three codes have names; any other code leaves Message null.
		Assert.Null(new ZLIB.Exception(-3).Message);
	}
}
