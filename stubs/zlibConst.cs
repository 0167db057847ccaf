// Stand-in for ZLIB.NET's zlibConst: the one constant that ZlibHelper uses.
namespace zlib
{
	public class zlibConst
	{
		/// <summary>
		/// zlib's default compression level (6).
		/// </summary>
		public const int Z_DEFAULT_COMPRESSION = -1;
	}
}
