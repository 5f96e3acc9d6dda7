/*
 * Bundles what arrives for a new internal mail: text, graphics, files, document strings and
 * customers. Each list starts empty.
 */
using PelbeRen.Kunden.XMLElement;
using System.Collections.Generic;

namespace PelbeRen.InterneMail.Base
{
  public class CReceivedDataForNewInterneMail
  {
    public string m_Text = "";
    public List<CReceivedGrafikData> m_Grafiken = new();
    public List<CReceivedFileData> m_Dateien = new();
    public List<string> m_Dokumente = new();
    public List<XmlElementKunde> m_Kunden = new();
  }
}
