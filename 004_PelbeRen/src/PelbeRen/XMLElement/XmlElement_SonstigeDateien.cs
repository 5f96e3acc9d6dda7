/*
 * Stores a list of extra-file entries, each holding one name string under "N", in a list element
 * named "SDA". GetAsValueListString turns it into a plain string list with elements named "IT"
 * that holds the names in list order.
 */
using System.Collections.Generic;
using ObbeNex.XMLHelper;
using PelbeRen.Dokument.XMLElement;

namespace PelbeRen.XMLElement
{

  public class XmlElementSonstigeDateien : XmlElementValueList_ComplexData<XmlElementSonstigeDateiItem>
  {
    public XmlElementSonstigeDateien()
   : base(XmlElementSonstigeDateiItem.XMLName_SonstigeDateien, "")
    {
    }
    public XmlElementValueList_String GetAsValueListString()
    {
      // The new list gets an empty name, like the base list in the constructor above.
      XmlElementValueList_String XmlElement = new XmlElementValueList_String("", "IT");

      List<string> ValueList = XmlElement.GetList();
      foreach(XmlElementSonstigeDateiItem Item in GetList())
      {
        // Each item's name string is copied, and duplicates and empty names are kept.
        ValueList.Add(Item.m_XmlName.Value);
      }
      return XmlElement;
    }
  }



  public class XmlElementSonstigeDateiItem : XmlElementComplexData
  {
    public static readonly string XMLName_SonstigeDateien = "SDA";
    public static readonly string XMLName_SonstigeDateiItem = "IT";
    public static readonly string XMLName_SonstigeDateiItem_Name = "N";
    public XmlElementDataValueString m_XmlName = new XmlElementDataValueString(XMLName_SonstigeDateiItem_Name);
    public XmlElementSonstigeDateiItem()
     : base(XMLName_SonstigeDateiItem)
    {
    }
    protected override void UpdateComponentsForLoadOrSave(bool bSave, int Version)
    {
      AddXmlElement(m_XmlName);
    }
  }

}
