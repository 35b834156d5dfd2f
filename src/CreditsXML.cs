/*
 * XmlSerializer shape of the credits list. Each Entry element has text and size attributes, and
 * size names a Size member whose index also picks CreditsEntry's font size.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

/// <summary>
/// The Credits data: &lt;Credits&gt;&lt;Entries&gt;&lt;Entry text="Developed by" size="Big"/&gt;...&lt;/Entries&gt;&lt;/Credits&gt;.
/// </summary>
[XmlRoot("Credits")]
public class CreditsXML
{
    [XmlArray("Entries"), XmlArrayItem("Entry")]
    public List<Entry> Entries { get; set; }

    public class Entry
    {
        [XmlAttribute("text")]
        public string text;

        [XmlAttribute("size")]
        public Size size;

        /// <summary>
        /// XmlSerializer needs this parameterless constructor to create each Entry.
        /// </summary>
        public Entry()
        {
        }

        public Entry(string text, Size size)
        {
            this.text = text;
            this.size = size;
        }
    }

    public enum Size
    {
        Small,
        Medium,
        Big,
        Huge
    }
}
