/*
 * Presents two lists of GlobalSettingsData.ColorChannel, a low-detail one and a high-detail one,
 * as a single collection of GlobalSettingsDataXML.ColorChannel. Enumeration walks the low list and
 * then the high list. Add sorts each item back into one of the two lists by its DetailsType. Every
 * other ICollection member throws NotSupportedException, so only adding and enumerating work.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;

public class ColorChannelListProxy : IEnumerable, ICollection<GlobalSettingsDataXML.ColorChannel>, IEnumerable<GlobalSettingsDataXML.ColorChannel>
{
    /// <summary>
    /// The proxy keeps the caller's list objects rather than copies, so Add changes those lists and
    /// enumeration sees changes made to them elsewhere.
    /// </summary>
    private IList<GlobalSettingsData.ColorChannel> m_loDetailsList;
    private IList<GlobalSettingsData.ColorChannel> m_hiDetailsList;
    public ColorChannelListProxy(IList<GlobalSettingsData.ColorChannel> loDetailsList,  IList<GlobalSettingsData.ColorChannel> hiDetailsList)
    {
        m_loDetailsList = loDetailsList;
        m_hiDetailsList = hiDetailsList;
    }

    IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        // Each element goes through object and then an as cast, so an element whose runtime type
        // is not GlobalSettingsDataXML.ColorChannel comes out as null instead of throwing.
        foreach (GlobalSettingsData.ColorChannel lo_el in m_loDetailsList)
            yield return (object)lo_el as GlobalSettingsDataXML.ColorChannel;

        foreach (GlobalSettingsData.ColorChannel hi_el in m_hiDetailsList)
            yield return (object)hi_el as GlobalSettingsDataXML.ColorChannel;
    }

    public void Add(GlobalSettingsDataXML.ColorChannel item)
    {
        // Only DetailsType.Low goes to the low list; any other value lands in the high list.
        if (item.DetailsType == GlobalSettingsData.DetailsType.Low)
            m_loDetailsList.Add((GlobalSettingsData.ColorChannel)item);
        else
            m_hiDetailsList.Add((GlobalSettingsData.ColorChannel)item);
    }

    public int Count
    {
        get { throw new NotSupportedException(); }
    }

    public bool IsReadOnly
    {
        get { throw new NotSupportedException(); }
    }

    public void Clear()
    {
        throw new NotSupportedException();
    }

    public bool Contains(GlobalSettingsDataXML.ColorChannel item)
    {
        throw new NotSupportedException();
    }

    public void CopyTo(GlobalSettingsDataXML.ColorChannel[] array, int arrayIndex)
    {
        throw new NotSupportedException();
    }

    public bool Remove(GlobalSettingsDataXML.ColorChannel item)
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// Same order as the non-generic enumerator: with 2 low and 3 high items, the 2 low ones come
    /// first, then the 3 high ones.
    /// </summary>
    public IEnumerator<GlobalSettingsDataXML.ColorChannel> GetEnumerator()
    {
        foreach (GlobalSettingsData.ColorChannel lo_el in m_loDetailsList)
            yield return (object)lo_el as GlobalSettingsDataXML.ColorChannel;

        foreach (GlobalSettingsData.ColorChannel hi_el in m_hiDetailsList)
            yield return (object)hi_el as GlobalSettingsDataXML.ColorChannel;
    }
}
