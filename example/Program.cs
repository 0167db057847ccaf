/*
 * Compresses the file named by the first argument to FILE.z, then restores it twice, once file to
 * file with UnCompressFile and once into a memory buffer with ZUncompress, and compares both
 * results with the original bytes. The exit code reports whether both matched. At least one
 * argument must be given.
 */
using System;
using System.IO;
using System.Linq;
using ComponentAce.Compression.Libs.zlib;
using zlib;

namespace example
{
	public class Program
	{
		/// <summary>
		/// 压缩一个文件到 FILE.z, 再用 UnCompressFile 和 ZUncompress 两种方式还原并比较
		/// </summary>
		/// <param name="args">要压缩的文件名</param>
		/// <returns>两份还原都与原文件相同返回0,否则返回1</returns>
		public static int Main(string[] args)
		{
			string inputFile = args[0];
			string compressFile = inputFile + ".z";
			string outputFile = inputFile + ".out";

			//压缩文件
			if (!ZlibHelper.CompressFile(inputFile, compressFile))
			{
				Console.WriteLine(inputFile + ": no such file");
				return 1;
			}
			byte[] data = File.ReadAllBytes(inputFile);
			byte[] compressData = File.ReadAllBytes(compressFile);

			//解压到文件
			bool fileEqual = ZlibHelper.UnCompressFile(compressFile, outputFile)
				&& File.ReadAllBytes(outputFile).SequenceEqual(data);

			//解压到与原文件一样长的缓冲区
			byte[] buffer = new byte[data.Length];
			// ZUncompress takes the buffer's room through bufferLen and sets it to the number of
			// bytes inflated. With one byte too little room it returns -3, so the buffer is sized
			// exactly to the original.
			int bufferLen = buffer.Length;
			int err = Uncompress.ZUncompress(ref buffer, ref bufferLen, ref compressData, compressData.Length);
			bool bufferEqual = err == 0 && buffer.SequenceEqual(data);

			Console.WriteLine(inputFile + ": " + data.Length + " bytes, " + compressFile + ": " + compressData.Length + " bytes");
			Console.WriteLine(outputFile + (fileEqual ? " equals " : " differs from ") + inputFile);
			Console.WriteLine("ZUncompress: " + err + ", buffer" + (bufferEqual ? " equals " : " differs from ") + inputFile);
			// The exit code is 0 only when both restorations match the input.
			return fileEqual && bufferEqual ? 0 : 1;
		}
	}
}
