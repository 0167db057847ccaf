using System;
using System.Runtime.CompilerServices;
using System.Security;

public class ZLIB {
	/// <summary>
	/// Wraps an integer status code; Message maps -4, -5 and -2 to their zlib error names.
	/// </summary>
	public class Exception : ApplicationException {
		public override string Message {
			get {
				switch (this.m_errorcode)
				{
					case -4:  return "ZLIB: Z_MEM_ERROR";
					case -5:  return "ZLIB: Z_BUF_ERROR";
					case -2:  return "ZLIB: Z_STREAM_ERROR";
					// Any other code yields a null message, with no fallback text.
					default:  return null;
				}
			}
		}
		
		public Exception(int errorcode)
		{
			this.m_errorcode = errorcode;
		}
		
		private int m_errorcode;
	}
}

unsafe class Module
{
    /// <summary>
    /// These members are marked as implemented in unmanaged code with their signatures preserved,
    /// so each raw int status comes back unchanged and callers must check it themselves.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern int   compress  (byte *dest, uint *destLen, byte *source, uint sourceLen);
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern int   uncompress(byte *dest, uint *destLen, byte *source, uint sourceLen);

    /// <summary>
    /// Memory from malloc is released only through the matching free below.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void *malloc(uint size);
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void  free  (void *buffer);
    
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern int f(void *emanu, uint size, void *buffer);
}
