/*
 * Generic master-data document holding a version number, a structure tree and a list of TItem
 * entries, all written as children of the element named _Name. The constructor supplies the list's
 * array and element names, and TItem must have a parameterless constructor.
 */
using System;
using ObbeNex.XMLHelper;

namespace PelbeRen.XMLElement
{
  public class XmlElementStammdatenBaseDoc<TItem> : XmlElementComplexData where TItem: XmlElementStammdaten, new()
  {
    public static readonly string XMLName_Version = "Version";

    public XmlElementDataValueInteger m_XmlVersion = new XmlElementDataValueInteger(XMLName_Version, 0);
    public XmlElementStrukturbaum m_XmlStrukturbaum = new XmlElementStrukturbaum();
    public XmlElementValueList_ComplexData<TItem> m_XmlData;
    public XmlElementStammdatenBaseDoc(string _Name, string _ListArrayName, string _ListElemName)
     : base(_Name)
    {
      m_XmlData = new XmlElementValueList_ComplexData<TItem>(_ListArrayName, _ListElemName); 
    }

    protected override void UpdateComponentsForLoadOrSave(bool bSave, int Version)
    {
      AddXmlElement(m_XmlVersion);
      AddXmlElement(m_XmlStrukturbaum);
      AddXmlElement(m_XmlData);
    }
  }



}
