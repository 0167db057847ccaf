/*
 * Inflates a complete compressed buffer into a caller-supplied array with one ZStream pass,
 * returning zlib-style status codes and writing the produced byte count back through destLen.
 */
namespace ComponentAce.Compression.Libs.zlib
{
    public class Uncompress
    {
        private static readonly int DEF_WBITS = 15;
        public Uncompress()
        {
        }
        const int MAX_WBITS = 15;
        const int Z_NO_FLUSH = 0;
        const int Z_OK = 0;
        const int Z_STREAM_END = 1;
        const int Z_NEED_DICT = 2;
        const int Z_DATA_ERROR = -3;
        const int Z_BUF_ERROR = -5;
        const int Z_MEM_ERROR = -4;

        public static int ZUncompress(
            ref byte[] destination,
            ref int destLen,
            ref byte[] Source,
            int sourceLen)
        {
            ZStream stream = new ZStream();
            stream.avail_in = sourceLen;
            stream.next_in = new byte[0];
            int err = stream.inflateInit();
            if (err != Z_OK)
            {
                return err;
            }
            // A zero sourceLen returns Z_OK with destLen 0, leaving destination untouched.
            if(stream.avail_in == 0)
            {
                destLen = 0;
                return err;
            }
            stream.next_in = Source;

            // Caller's buffer size caps output; destLen then holds the number of bytes written.
            stream.avail_out = destLen;
            stream.next_out = destination;

            err = stream.inflate(Z_NO_FLUSH);
            // Unused output space is subtracted: destLen 100 with 40 left gives 60 bytes written.
            destLen -= stream.avail_out;
            switch (err)
            {
                // A preset dictionary cannot be supplied here, so this becomes a data error.
                case Z_NEED_DICT:
                    err = Z_DATA_ERROR;
                    stream.inflateEnd();
                    return err;
                case Z_DATA_ERROR:
                case Z_MEM_ERROR:
                    stream.inflateEnd();
                    return err;
            }
            stream.inflateEnd();
            // With a single inflate pass, any result short of stream end, such as output running
            // out, is reported as Z_DATA_ERROR.
            if (err != Z_STREAM_END)
                return Z_DATA_ERROR;
            return Z_OK;
        }
    }
}
