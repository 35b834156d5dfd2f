/*
 * Writes any object to an XML file and reads it back with XmlSerializer, so Load must be called
 * with the same T that was used to save.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.IO;
using System.Xml;

public static class SerializationHelper
{
	public static void Save<T>(T data, string path)
	{
		var serializer = new XmlSerializer(typeof(T));
		// StreamWriter replaces any existing file at this path.
		TextWriter writer = new StreamWriter(path);
		try
		{
			serializer.Serialize(writer, data);
		}
		finally
		{
			writer.Close();
		}
	}

	public static T Load<T>(string path)
	{
		var serializer = new XmlSerializer(typeof(T));
		TextReader reader = new StreamReader(path);
		var settings = new XmlReaderSettings();
		// While reading, DTDs are rejected and no external resources are resolved.
		settings.DtdProcessing = DtdProcessing.Prohibit;
		settings.XmlResolver = null;
		XmlReader xmlReader = XmlReader.Create(reader, settings);
		T val;
		try
		{
			val = (T)serializer.Deserialize(xmlReader);
		}
		finally
		{
			xmlReader.Close();
			reader.Close();
		}
		return val;
	}
}
