using System.Collections.Generic;
using System.Security;
using System.Text;

/// <summary>
/// Writes XML by hand for the saves: elements are opened and closed in order, attributes go on the
/// element just opened, text and attribute values are escaped, booleans are written "true"/"false".
/// </summary>
public class XmlHelper
{
    private StringBuilder m_code = new StringBuilder();
    private Stack<string> m_openElements = new Stack<string>();
    private bool m_isStartTagOpen;

    public void OpenElement(string name)
    {
        CloseStartTag();
        m_code.Append('<').Append(name);
        m_isStartTagOpen = true;
        m_openElements.Push(name);
    }

    public void CloseElement()
    {
        CloseStartTag();
        m_code.Append("</").Append(m_openElements.Pop()).Append(">\n");
    }

    /// <summary>
    /// A null value writes no attribute, so it reads back as null.
    /// </summary>
    public void AddAttribute(string name, string value)
    {
        if (value == null)
        {
            return;
        }
        m_code.Append(' ').Append(name).Append("=\"").Append(SecurityElement.Escape(value)).Append('"');
    }

    public void AddAttribute(string name, bool value)
    {
        AddAttribute(name, value ? "true" : "false");
    }

    /// <summary>
    /// An element with the given attribute name/value pairs; a null value gives an empty element.
    /// </summary>
    public void CreateElement(string name, string value, params string[] attrNameValuePairs)
    {
        OpenElement(name);
        for (int i = 0; i + 1 < attrNameValuePairs.Length; i += 2)
        {
            AddAttribute(attrNameValuePairs[i], attrNameValuePairs[i + 1]);
        }
        if (value != null)
        {
            CloseStartTag();
            m_code.Append(SecurityElement.Escape(value));
        }
        CloseElement();
    }

    public void CreateElement(string name, bool value)
    {
        CreateElement(name, value ? "true" : "false");
    }

    public string GetXmlCode()
    {
        return m_code.ToString();
    }

    private void CloseStartTag()
    {
        if (m_isStartTagOpen)
        {
            m_code.Append('>');
            m_isStartTagOpen = false;
        }
    }
}
