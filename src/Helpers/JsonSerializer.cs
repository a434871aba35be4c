/*
 * Turns an object into JSON text with the data-contract serializer for the given type, writing
 * into a memory stream and decoding the bytes as UTF-8.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;
using LANDETRO.WebMonitor.UI.Infrastructure;

namespace LANDETRO.WebMonitor.UI.Helpers
{
	public static class JsonSerializer
	{
		/// <summary>
		/// Serializes an Object to JSON
		/// </summary>
		/// <param name="toSerialize"></param>
		/// <param name="objectType"></param>
		/// <returns></returns>
		public static string SerializeObject(object toSerialize, System.Type objectType)
		{
			string value = string.Empty;
			try
			{
				// A null object skips serialization, so the caller gets the empty string set
				// above.
				if (toSerialize != null)
				{
					using (MemoryStream memStream = new MemoryStream())
					{
						DataContractJsonSerializer serializer = new DataContractJsonSerializer(objectType);
						serializer.WriteObject(memStream, toSerialize);
						value = Encoding.UTF8.GetString(memStream.ToArray());
					}			
				}
			}
			catch (Exception e)
			{
				// Any failure, such as a type the serializer cannot handle, is rethrown as a
				// WebMonitorException built from the caught exception.
				throw new WebMonitorException(e);
			}

			return value;
		}
	}
}
