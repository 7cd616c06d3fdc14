/*
 * Converts objects to and from DataContractSerializer XML, either as raw bytes or as a string. The
 * string forms wrap the byte forms by decoding and encoding UTF-8, so both sides must use the same
 * T.
 */
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;

namespace Ralnotro.Lannemex.Punchline.Common
{
	/// <summary>
	/// define the class for  serual
	/// </summary>
	public static class SerializerHelper
	{
		public static byte[] SerializeByte<T>(T t)
		{
			DataContractSerializer serializer = new DataContractSerializer(typeof(T));
			using (MemoryStream memoryStream = new MemoryStream())
			{
				serializer.WriteObject(memoryStream, t);
				byte[] bytes = memoryStream.ToArray();
				return bytes;
			}
		}
		public static T DeserializeByte<T>(byte[] data)
		{
			DataContractSerializer serializer = new DataContractSerializer(typeof(T));
			using (MemoryStream memoryStream = new MemoryStream(data))
			{
				return (T)serializer.ReadObject(memoryStream);
			}
		}
		public static string Serialize<T>(T t)
		{
			byte[] bytes = SerializeByte(t);
			// Treats the serializer's bytes as UTF-8 text; Deserialize encodes back to UTF-8 the
			// same way before reading.
			string result = Encoding.UTF8.GetString(bytes, 0, bytes.Length);
			return result;
		}
		public static T Deserialize<T>(string str)
		{
			byte[] bytes = Encoding.UTF8.GetBytes(str);
			return DeserializeByte<T>(bytes);
		}
	}
}
