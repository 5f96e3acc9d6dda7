/*
 * Connects the time-sheet documents to a Bautagebuch. Both classes point m_Data at the
 * Bautagebuch's m_StdZettel, so the time entries are read and written there. Opening does no file
 * work. Saving only marks the Bautagebuch as modified.
 */
using ObbeNex.Base;

using ObbeNex.DocView;

using PelbeRen.ZeitmgmtBase.XMLElement;
using PelbeRen.ZeitmgmtStdZettel.XMLElement;

using PelbeRen.ZeitmgmtBase.DocView;
using PelbeRen.ZeitmgmtStdZettel.DocView;

namespace LibAuftrag.DocView
{
  class CBautagebuchStdZettelDoc : CStdZettelDoc
  {
    internal CBautagebuchDoc m_Bautagebuch;
    
    public CBautagebuchStdZettelDoc(CBautagebuchDoc _Bautagebuch)
    {
      m_Bautagebuch = _Bautagebuch;
      // Time-sheet entries are taken from, and edited in, the Bautagebuch's m_StdZettel.
      m_Data = m_Bautagebuch.m_StdZettel;
    }

    protected override CStdZettelView CreateStdZettelView()
    {
      return new CBautagebuchStdZettelView(this);
    }

    /// <summary>
    /// No file is loaded; the data is already in m_Data.
    /// </summary>
    public override CSuccessResult OnOpenDocumentNow(string _Filename)
    {
      return CSuccessResult.OK();
    }

    public override CSuccessResult OnSaveDocumentNow(string _Filename)
    {
      // The only effect of saving is the modified flag on the owning Bautagebuch.
      m_Bautagebuch.SetModified(true);
      return CSuccessResult.OK();
    }
  }

  class CBautagebuchStdZettelDoc_CreateNew : CStdZettelDoc_CreateNew
  {
    internal CBautagebuchDoc m_Bautagebuch;

    public CBautagebuchStdZettelDoc_CreateNew(CBautagebuchDoc _Bautagebuch)
    {
      m_Bautagebuch = _Bautagebuch;
      m_Data = m_Bautagebuch.m_StdZettel;
    }

    /// <summary>
    /// Looks up the last end time on Datum in m_StdZettelGesamt instead of this document's m_Data.
    /// </summary>
    public override XmlElementStdZettelItem GetItemLetzteEndeZeitVon(T_Datum Datum)
    {
      return GetItemLetzteEndeZeitVon(Datum, m_Bautagebuch.m_StdZettelGesamt);
    }

    // ueberschreiben, um keine Datei-Conits zu bekommen
    public override CSuccessResult OnOpenDocumentNow(string _Filename)
    {
      return CSuccessResult.OK();
    }

    public override CSuccessResult OnSaveDocumentNow(string _Filename)
    {
      m_Bautagebuch.SetModified(true);
      return CSuccessResult.OK();
    }
  }
}
