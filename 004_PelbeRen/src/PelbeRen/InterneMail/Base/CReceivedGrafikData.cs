/*
 * Holds one received graphic as Base64 text together with its data extension, both set by the
 * constructor.
 */
namespace PelbeRen.InterneMail.Base
{
  public class CReceivedGrafikData
  {
    public string m_Base64Data = "";
    public string m_DataExtension = "";

    public CReceivedGrafikData(string _Base64Data, string _DataExtension)
    {
      m_Base64Data = _Base64Data;
      m_DataExtension = _DataExtension;
    }
  }
}
