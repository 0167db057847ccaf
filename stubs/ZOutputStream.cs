// Stand-in for ZLIB.NET's ZOutputStream: only what ZlibHelper calls, run on the ZStream stand-in.
using System.IO;
using ComponentAce.Compression.Libs.zlib;

namespace zlib
{
	/// <summary>
	/// Inflates, or with a level deflates, what is written to it into the wrapped stream.
	/// </summary>
	public class ZOutputStream
	{
		private const int Z_NO_FLUSH = 0;
		private const int Z_FINISH = 4;
		private const int Z_OK = 0;
		private const int Z_STREAM_END = 1;
		private const int Z_BUF_ERROR = -5;

		private readonly Stream output;
		private readonly ZStream z = new ZStream();
		private readonly bool compress;
		private readonly byte[] buffer = new byte[4096];

		/// <summary>
		/// Inflates what is written into output.
		/// </summary>
		public ZOutputStream(Stream output)
		{
			this.output = output;
			z.inflateInit();
		}

		/// <summary>
		/// Deflates what is written into output at the given level.
		/// </summary>
		public ZOutputStream(Stream output, int level)
		{
			this.output = output;
			compress = true;
			z.deflateInit(level);
		}

		/// <summary>
		/// Passes count bytes of data through zlib; throws ZLIB.Exception on damaged input, after
		/// writing what was inflated before the fault.
		/// </summary>
		public void Write(byte[] data, int offset, int count)
		{
			z.next_in = data;
			z.next_in_index = offset;
			z.avail_in = count;
			Run(Z_NO_FLUSH);
		}

		/// <summary>
		/// Flushes the wrapped stream; what zlib gave is written already.
		/// </summary>
		public void Flush()
		{
			output.Flush();
		}

		/// <summary>
		/// Finishes the zlib stream when deflating, frees it and closes the wrapped stream.
		/// </summary>
		public void Close()
		{
			if (compress)
			{
				Run(Z_FINISH);
				z.deflateEnd();
			}
			else
			{
				z.inflateEnd();
			}
			output.Close();
		}

		private void Run(int flush)
		{
			int err;
			do
			{
				z.next_out = buffer;
				z.next_out_index = 0;
				z.avail_out = buffer.Length;
				err = compress ? z.deflate(flush) : z.inflate(flush);
				output.Write(buffer, 0, buffer.Length - z.avail_out);
				if (err != Z_OK && err != Z_STREAM_END && err != Z_BUF_ERROR)
				{
					throw new ZLIB.Exception(err);
				}
			}
			while (err == Z_OK && (z.avail_in > 0 || z.avail_out == 0));
		}
	}
}
