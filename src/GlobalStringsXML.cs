/*
 * XmlSerializer shape of the strings file: a GlobalStrings root with a version attribute, and a
 * Texts list whose Text items carry id, text and optional text2 attributes.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

[XmlRoot("GlobalStrings")]
public class GlobalStringsXML
{
    [XmlAttribute("version")]
    public int version;

    [XmlArray("Texts")]
    public List<Text> texts;

    public GlobalStringsXML()
    {
        texts = new List<Text>();
    }


    public class Text
    {
        [XmlAttribute("id")]
        public string id;

        [XmlAttribute("text")]
        public string text;

        [XmlAttribute("text2")]
        public string text2 = string.Empty;
    }

    public class LongText : Text
    {
        [XmlAttribute("text2")]
        public string text2;
    }
}
