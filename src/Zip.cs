/*
 * Packs byte arrays into zlib format and back, through ZLibStream over memory streams.
 */
using System.IO;
using System.IO.Compression;

// Compression of the packets (zlib format).
public class Zip
{
	public static byte[] copmress(byte[] data)
	{
		MemoryStream ms = new MemoryStream();
		using (ZLibStream z = new ZLibStream(ms, CompressionLevel.Optimal))
		{
			z.Write(data, 0, data.Length);
		}
		// Read only after disposal, which writes the final compressed block; ToArray works on a
		// closed MemoryStream.
		return ms.ToArray();
	}

	public static byte[] decompress(byte[] data)
	{
		MemoryStream ms = new MemoryStream();
		using (ZLibStream z = new ZLibStream(new MemoryStream(data), CompressionMode.Decompress))
		{
			z.CopyTo(ms);
		}
		return ms.ToArray();
	}
}
