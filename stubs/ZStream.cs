// Stand-in for ZLIB.NET's ZStream: only the members that Uncompress and ZOutputStream call. The
// work is done by the machine's zlib, libz.so.1, whose z_stream lives in native memory so that it
// stays at one address from init to end.
using System;
using System.Runtime.InteropServices;

namespace ComponentAce.Compression.Libs.zlib
{
    /// <summary>
    /// One zlib inflate or deflate stream over managed buffers.
    /// </summary>
    public unsafe class ZStream
    {
        private const string Lib = "libz.so.1";
        private const int Z_STREAM_ERROR = -2;

        [StructLayout(LayoutKind.Sequential)]
        private struct z_stream
        {
            public byte* next_in;
            public uint avail_in;
            public nint total_in;
            public byte* next_out;
            public uint avail_out;
            public nint total_out;
            public IntPtr msg, state, zalloc, zfree, opaque;
            public int data_type;
            public nint adler, reserved;
        }

        [DllImport(Lib)] private static extern IntPtr zlibVersion();
        [DllImport(Lib)] private static extern int inflateInit_(z_stream* strm, IntPtr version, int stream_size);
        [DllImport(Lib)] private static extern int inflate(z_stream* strm, int flush);
        [DllImport(Lib)] private static extern int inflateEnd(z_stream* strm);
        [DllImport(Lib)] private static extern int deflateInit_(z_stream* strm, int level, IntPtr version, int stream_size);
        [DllImport(Lib)] private static extern int deflate(z_stream* strm, int flush);
        [DllImport(Lib)] private static extern int deflateEnd(z_stream* strm);

        private z_stream* s;
        private bool deflating;

        /// <summary>
        /// The input buffer, read from next_in_index on.
        /// </summary>
        public byte[] next_in;
        /// <summary>
        /// Where the next input byte is taken from next_in.
        /// </summary>
        public int next_in_index;
        /// <summary>
        /// How many input bytes are left.
        /// </summary>
        public int avail_in;
        /// <summary>
        /// The output buffer, written from next_out_index on.
        /// </summary>
        public byte[] next_out;
        /// <summary>
        /// Where the next output byte goes in next_out.
        /// </summary>
        public int next_out_index;
        /// <summary>
        /// How much room is left for output.
        /// </summary>
        public int avail_out;

        /// <summary>
        /// Starts inflating a zlib stream; returns zlib's code.
        /// </summary>
        public int inflateInit()
        {
            s = (z_stream*)NativeMemory.AllocZeroed((nuint)sizeof(z_stream));
            return inflateInit_(s, zlibVersion(), sizeof(z_stream));
        }

        /// <summary>
        /// Starts deflating into a zlib stream at the given level; returns zlib's code.
        /// </summary>
        public int deflateInit(int level)
        {
            s = (z_stream*)NativeMemory.AllocZeroed((nuint)sizeof(z_stream));
            deflating = true;
            return deflateInit_(s, level, zlibVersion(), sizeof(z_stream));
        }

        /// <summary>
        /// Inflates what it can; returns zlib's code and moves the buffers' indexes and counts on.
        /// </summary>
        public int inflate(int flush)
        {
            return Step(flush);
        }

        /// <summary>
        /// Deflates what it can; returns zlib's code and moves the buffers' indexes and counts on.
        /// </summary>
        public int deflate(int flush)
        {
            return Step(flush);
        }

        /// <summary>
        /// Frees the inflate stream; returns zlib's code.
        /// </summary>
        public int inflateEnd()
        {
            return End();
        }

        /// <summary>
        /// Frees the deflate stream; returns zlib's code.
        /// </summary>
        public int deflateEnd()
        {
            return End();
        }

        // A stream that its caller left without an end (Uncompress, for sourceLen 0) is freed here.
        ~ZStream()
        {
            End();
        }

        private int Step(int flush)
        {
            // zlib takes a null next_out for an error even with no room, so an empty one points here.
            byte none = 0;
            fixed (byte* i = next_in.AsSpan(next_in_index, avail_in), o = next_out.AsSpan(next_out_index, avail_out))
            {
                s->next_in = i;
                s->avail_in = (uint)avail_in;
                s->next_out = o != null ? o : &none;
                s->avail_out = (uint)avail_out;
                int err = deflating ? deflate(s, flush) : inflate(s, flush);
                next_in_index += avail_in - (int)s->avail_in;
                avail_in = (int)s->avail_in;
                next_out_index += avail_out - (int)s->avail_out;
                avail_out = (int)s->avail_out;
                return err;
            }
        }

        private int End()
        {
            if (s == null)
            {
                return Z_STREAM_ERROR;
            }
            int err = deflating ? deflateEnd(s) : inflateEnd(s);
            NativeMemory.Free(s);
            s = null;
            return err;
        }
    }
}
