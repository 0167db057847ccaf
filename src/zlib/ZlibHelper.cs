using System;
using System.IO;

namespace zlib
{
	public class  ZlibHelper
	{
		/// <summary>
		/// 解压一个文件
		/// </summary>
		/// <param name="inputFile">要解压的文件名</param>
		/// <param name="outputFile">解压到哪个文件名</param>
		/// <returns>成功返回true,否则返回false</returns>
		public static bool UnCompressFile(string inputFile, string outputFile)
		{
			// Only a missing input gives false here; a read error from ReadAllBytes is not caught
			// and reaches the caller.
			if(!File.Exists(inputFile))
			{
				return false;
			}

			//读取文件
			byte[] compressData = File.ReadAllBytes(inputFile);

			//解压数据
			return UnCompressData(compressData, outputFile);
		}

		/// <summary>
		/// 解压数据
		/// </summary>
		/// <param name="compressData">压缩的数据</param>
		/// <param name="outputFile">将解压结果写入此文件</param>
		/// <returns>成功返回true,否则返回false</returns>
		public static bool UnCompressData(byte[] compressData, string outputFile)
		{
			// Any failure in deleting, decompressing or writing becomes false, and the old output
			// file may already be gone by then.
			try
			{
				//保证文件不存在
				if (File.Exists(outputFile))
				{
					File.Delete(outputFile);
				}

				//解压数据
				byte[] data = UnCompressData(compressData);

				//解压数据写入文件
				File.WriteAllBytes(outputFile, data);
			}
			catch (Exception)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// 解压数据
		/// </summary>
		/// <param name="compressData">压缩后的数据</param>
		/// <returns>解压的结果</returns>
		public static byte[] UnCompressData(byte[] compressData)
		{
			MemoryStream memoryStream = null;
			MemoryStream inputStream = null;
			ZOutputStream zOutputStream = null;
			try
			{
				//解压后的数据存储位置
				memoryStream = new MemoryStream();

				// Built without a compression level, this stream inflates what is written to it;
				// the overload with a level in CompressData(byte[]) deflates instead.
				zOutputStream = new ZOutputStream(memoryStream);

				//压缩后的数据放入流中
				inputStream = new MemoryStream(compressData);

				byte[] buffer = new byte[4096];
				int n = 0;
				// Copies in 4096-byte chunks until Read returns 0; empty input writes nothing and
				// gives only what Flush and Close emit.
				while ((n = inputStream.Read(buffer, 0, 4096)) > 0)
				{
					//解压数据输出到memoryStream流中
					zOutputStream.Write(buffer, 0, n);
				}

				zOutputStream.Flush();
			}
			catch (Exception)
			{ }
			finally
			{
				if (zOutputStream != null)
				{
					zOutputStream.Close();
				}

				if (inputStream != null)
				{
					inputStream.Close();
				}

				if (memoryStream != null)
				{
					memoryStream.Close();
				}
			}

			// Null comes back only if the output stream was never created; a failure after that is
			// swallowed and whatever was written so far is returned.
			if (memoryStream == null)
			{
				return null;
			}
			// ToArray is read only after every stream is closed, so anything ZOutputStream writes
			// while closing is included; a MemoryStream still returns its contents after Close.
			return memoryStream.ToArray();
		}


		/// <summary>
		/// 压缩一个文件
		/// </summary>
		/// <param name="inputFile">要压缩的文件名</param>
		/// <param name="outputFile">压缩内容输出结果</param>
		/// <returns>成功返回true,否则返回false</returns>
		public static bool CompressFile(string inputFile, string outputFile)
		{
			// Only a missing input gives false; a read error from ReadAllBytes reaches the caller.
			if (!File.Exists(inputFile))
			{
				return false;
			}

			//读取文件
			byte[] unCompressData = File.ReadAllBytes(inputFile);

			//压缩数据
			return CompressData(unCompressData, outputFile);
		}

		/// <summary>
		/// 压缩数据
		/// </summary>
		/// <param name="uncompressData">未压缩的数据</param>
		/// <param name="outputFile">将压缩结果写入此文件</param>
		/// <returns>成功返回true,否则返回false</returns>
		public static bool CompressData(byte[] uncompressData, string outputFile)
		{
			// Any failure here becomes false, possibly after the old output file has been deleted.
			try
			{
				//保证文件不存在
				if (File.Exists(outputFile))
				{
					File.Delete(outputFile);
				}

				//压缩数据
				byte[] data = CompressData(uncompressData);

				//压缩数据写入文件
				File.WriteAllBytes(outputFile, data);
			}
			catch (Exception)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// 压缩数据
		/// </summary>
		/// <param name="uncompressData">未压缩的数据</param>
		/// <returns>压缩完成的数据</returns>
		public static byte[] CompressData(byte[] uncompressData)
		{
			MemoryStream memoryStream = null;
			MemoryStream inputStream = null;
			ZOutputStream zOutputStream = null;
			try
			{
				//压缩后的数据存储位置
				memoryStream = new MemoryStream();

				//压缩到memoryStream中的压缩流
				zOutputStream = new ZOutputStream(memoryStream, zlibConst.Z_DEFAULT_COMPRESSION);

				//未压缩的数据放入流中
				inputStream = new MemoryStream(uncompressData);

				byte[] buffer = new byte[4096];
				int n = 0;
				while ((n = inputStream.Read(buffer, 0, 4096)) > 0)
				{
					//压缩数据输出到memoryStream流中
					zOutputStream.Write(buffer, 0, n);
				}

				zOutputStream.Flush();
			}
			catch (Exception)
			{ }
			finally
			{
				if (zOutputStream != null)
				{
					zOutputStream.Close();
				}

				if (inputStream != null)
				{
					inputStream.Close();
				}

				if (memoryStream != null)
				{
					memoryStream.Close();
				}
			}

			// Null only if the output stream was never created; later failures still return the
			// partial output.
			if (memoryStream == null)
			{
				return null;
			}
			return memoryStream.ToArray();
		}
	}
}
