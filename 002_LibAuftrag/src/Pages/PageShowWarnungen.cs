/*
 * Shows each warning string as its own text row labelled "Warnung", in list order; an empty list
 * produces no rows.
 */
using ObbeNex.DocView;
using ObbeNex.Pages;
using System.Collections.Generic;

namespace LibAuftrag.Pages
{
	class PageShowWarnungen : CContentView
    {
		List<string> m_strWarnungen;

		internal PageShowWarnungen(List<string> _strWarnungen)
		{
			m_strWarnungen = _strWarnungen;
		}
		protected override void GetFrameContentList(List<CFrameContent> content)
		{
			foreach (string strWarnung in m_strWarnungen)
				content.Add(new CFrameContent_SimpleText(this, "Warnung", strWarnung));
		}
	}
}
