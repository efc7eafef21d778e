/*
 * Static byte helpers: Hexlify renders a byte array as lowercase hex, two characters per byte, so
 * { 0x0A, 0xFF } becomes "0aff"; XorBytes combines two arrays position by position into a new
 * array.
 */
using System;
using System.Text;

namespace SelmeVel
{
	public static class Lib
	{
	    public static string Hexlify(byte[] data)
	    {
	        if (data.Length == 0)
	        {
	            return string.Empty;
	        }
	        var stringBuilder = new StringBuilder(data.Length * 2);
	        
	        for (int i = 0; i < data.Length; i++)
	        {
	            stringBuilder.Append(data[i].ToString("x2"));
	        }
	        return stringBuilder.ToString();
	    }

	    public static byte[] XorBytes(byte[] l, byte[] r)
	    {
	        // Unequal lengths throw ArgumentException with no message; two empty arrays give an
	        // empty result.
	        if (l.Length != r.Length)
	        {
	            throw new ArgumentException();
	        }

	        var ret = new byte[l.Length];
	        for (var i = 0; i < l.Length; i++)
	        {
	            ret[i] = (byte)(l[i] ^ r[i]);
	        }
	        return ret;
	    }
	}
}
