/*
 * Holds a document's paragraph list together with a view type, two column numbers and two
 * working-time values, and reads and writes them as XML children under the name "Absaetze".
 * UpdateComponentsForLoadOrSave registers the same six children for both loading and saving.
 * GetAllePositionenZuPositon walks the paragraph list from a chosen paragraph and collects the
 * type-102 items up to the next boundary type. GetDokDatum scans the paragraphs flagged by
 * m_XmlKopf and uses EnthaeltDatum to take the first valid dd.mm.yyyy date from their text.
 */
using System.Collections.Generic;
using ObbeNex.XMLHelper;
using ObbeNex.Base;

namespace PelbeRen.Dokument.XMLElement
{
  public class XmlElementAbsaetze : XmlElementComplexData
  {
    // INFOs fuer Dokument
    public static readonly string XMLName_Dokument_Absaetze = "Absaetze";

    /// <summary>
    /// Ordered paragraph list; a paragraph's index in it is where GetAllePositionenZuPositon starts
    /// scanning.
    /// </summary>
    public XmlElementValueList_ComplexData<XmlElementAbsatzItem> m_XmlAbsaetze = new XmlElementValueList_ComplexData<XmlElementAbsatzItem>(XmlElementAbsatzItem.XMLName_ABSATZ);

    public static readonly string XMLName_Dokument_Absaetze_AnsichtTyp = "AT";
    // Art der Ansicht in Druck/ Vorschau
    // 0 normal
    // 1 Kurztext
    // 2 Langtext
    //3 Detailansicht
    //4 Titelanzeige
    public XmlElementDataValueInteger m_XmlAnsichtTyp = new XmlElementDataValueInteger(XMLName_Dokument_Absaetze_AnsichtTyp, 0);

    public static readonly string XMLName_Dokument_KalkInfo_KolonneBau = "KB";
    // Standard Kolonne 
    public XmlElementDataValueInteger m_XmlKolonneBau = new XmlElementDataValueInteger(XMLName_Dokument_KalkInfo_KolonneBau, 0);
    public static readonly string XMLName_Dokument_KalkInfo_KolonneWerk = "KW";
    // Standard Kolonne 
    public XmlElementDataValueInteger m_XmlKolonneWerk = new XmlElementDataValueInteger(XMLName_Dokument_KalkInfo_KolonneWerk, 0);

    public static readonly string XMLName_Dokument_KalkInfo_ArbeitszeitBau = "AB";
    /// <summary>
    /// Both working-time values default to -1, while the integer settings above default to 0.
    /// </summary>
    public XmlElementDataValueDouble m_XmlArbeitszeitBau = new XmlElementDataValueDouble(XMLName_Dokument_KalkInfo_ArbeitszeitBau, -1);
    public static readonly string XMLName_Dokument_KalkInfo_ArbeitszeitWerk = "AW";
    public XmlElementDataValueDouble m_XmlArbeitszeitWerk = new XmlElementDataValueDouble(XMLName_Dokument_KalkInfo_ArbeitszeitWerk, -1);

    public XmlElementAbsaetze() : base(XMLName_Dokument_Absaetze)
    {
    }
    protected override void UpdateComponentsForLoadOrSave(bool bSave, int Version)
    {
      // Registration ignores bSave and Version, so the same children are read and written.
      AddXmlElement(m_XmlAbsaetze);
      AddXmlElement(m_XmlAnsichtTyp);
      AddXmlElement(m_XmlKolonneBau);
      AddXmlElement(m_XmlKolonneWerk);
      AddXmlElement(m_XmlArbeitszeitBau);
      AddXmlElement(m_XmlArbeitszeitWerk);
    }

    /// <summary>
    /// Title gets the paragraph text for types 330 and 101, "Position " plus the position number
    /// for 102, and "Gesamtüberblick" for any other type.
    /// </summary>
    public List<XmlElementAbsatzItem> GetAllePositionenZuPositon(XmlElementAbsatzItem Absatz, out string Title)
    {
      int Pos = m_XmlAbsaetze.GetList().IndexOf(Absatz);
      int Typ = Absatz.m_XmlTyp.Value;
      List<XmlElementAbsatzItem> Result = new List<XmlElementAbsatzItem>();
      int PosStart = Pos;
      int Typ_Ueberschrift0 = -1;
      int Typ_Ueberschrift1 = -1;
      int Typ_Ueberschrift2 = -1;
      // Each start type sets which types end the scan: 330 stops only at the next 330, 101 stops
      // at 330 or 101, and 102 stops at 330, 101 or 102; slots left at -1 match nothing.
      if(Typ == 330)
      {
        Title = Absatz.m_XmlText.Value;
        Typ_Ueberschrift0 = 330;
      }
      else if(Typ == 101)
      {
        Title = Absatz.m_XmlText.Value;
        Typ_Ueberschrift0 = 330;
        Typ_Ueberschrift1 = 101;
      }
      else if(Typ == 102)
      {
        Title = "Position " + Absatz.m_XmlPosition.GetPosNrText();
        Typ_Ueberschrift0 = 330;
        Typ_Ueberschrift1 = 101;
        Typ_Ueberschrift2 = 102;
      }
      else
      {
        Title = "Gesamtüberblick";
        // For any other type the scan starts at index 0 and no boundary is set, so every type-102
        // item in the list is returned.
        PosStart = 0;
      }

      List<XmlElementAbsatzItem> XmlAbsaetzeList = m_XmlAbsaetze.GetList();

      for(int i = PosStart; i < XmlAbsaetzeList.Count; i++)
      {
        XmlElementAbsatzItem Absatz1 = XmlAbsaetzeList[i];
        int TypThis = Absatz1.m_XmlTyp.Value;
        // The start item never ends the scan because of i > PosStart. Example: a type-101 start at
        // index 5, followed by types 102, 102 and 101 at indices 6 to 8, returns the items at 6
        // and 7. A type-102 start returns only itself, since the next 102 is a boundary.
        if(i > PosStart && (TypThis == Typ_Ueberschrift0 || TypThis == Typ_Ueberschrift1 || TypThis == Typ_Ueberschrift2))
        {
          break;
        }
        if(TypThis == 102)
        { // add position item only
          Result.Add(Absatz1);
        }
      }
      return Result;
    }
    /// <summary>
    /// Splits the text on spaces and tests the tokens in order. The first token with exactly three
    /// dot-separated parts decides the result, so a later date is never tried if that token fails.
    /// Example: "vom 12.03.2021" gives day 12, month 3, year 2021, while "1.2.3" gives null because
    /// year 3 is below 1900. A non-numeric part makes int.Parse throw, and the catch turns that
    /// into null.
    /// </summary>
    static T_Datum EnthaeltDatum(string strDatum)
    {
      if(string.IsNullOrEmpty(strDatum))
      {
        return null;
      }
      try
      {
        string[] separatingStrings = { " " };
        string[] subStrings = strDatum.Split(separatingStrings, System.StringSplitOptions.RemoveEmptyEntries);
        foreach(string Substring in subStrings)
        {
          string[] DataElems = Substring.Split('.');

          if(DataElems.Length == 3)
          {
            string Datum = DataElems[0];
            string Monat = DataElems[1];
            string Jahr = DataElems[2];

            int Tag = int.Parse(Datum);
            int month = int.Parse(Monat);
            int Yar = int.Parse(Jahr);

            if(month < 1 || month > 12)
            {
              return null;
            }
            if(Yar < 1900 || Yar > 9999)
            {
              return null;
            }
            // The day's upper bound comes from T_Datum.GetAnzahlTageMonat for the parsed month and
            // year.
            if(Tag < 1 || Tag > T_Datum.GetAnzahlTageMonat(month, Yar))
            {
              return null;
            }
            //  prueft tag aber auf stimmigkeit Monate
            return new T_Datum(Tag, month, Yar);
          }
        }
      }
      catch(System.Exception )
      {

      }

      return null;
    }

    /// <summary>
    /// Returns the first date found in a header paragraph, in list order. With no match it returns
    /// a T_Datum built from zeros rather than null, so callers always get an object.
    /// </summary>
    public T_Datum GetDokDatum()
    {
      List<XmlElementAbsatzItem> Absaetze = m_XmlAbsaetze.GetList();
      foreach(XmlElementAbsatzItem Absatz in Absaetze)
      {
        if(Absatz.m_XmlKopf.Value)
        {
          T_Datum Dokdatum = EnthaeltDatum(Absatz.m_XmlText.Value);
          if(!(Dokdatum is null))
          {
            return Dokdatum;
          }
        }
      }
      return new T_Datum(0, 0, 0);
    }
  }

}
