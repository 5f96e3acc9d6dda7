/*
 * Holds one received file as Base64 text together with its file name, both set by the constructor.
 */
namespace PelbeRen.InterneMail.Base
{
  public class CReceivedFileData
  {
    public string m_Base64Data = "";
    public string m_FileName = "";

    public CReceivedFileData(string _Base64Data, string _FileName)
    {
      m_Base64Data = _Base64Data;
      m_FileName = _FileName;
    }
  }
}
