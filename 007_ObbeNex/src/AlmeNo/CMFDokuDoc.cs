/*
 * Document whose content is the list of single foto-doku items, stored as element "SIT" under the
 * root "IT". OpenDocument remembers the full path of the opened file. From then on, both GetFile
 * overloads and FileExists refer to that file and ignore any filename passed in. No assistant is
 * offered for creating a new document, and the project base path is empty.
 */
using ObbeNex.AcrIOReplacement;
using ObbeNex.AssistentBase;
using ObbeNex.DocView;
using ObbeNex.Pages;
using System.Threading.Tasks;
using ObbeNex.XMLHelper;
using ObbeNex.Base;

namespace ObbeNex.AlmeNo
{
	public class CMFDokuDoc : CDocument
	{
		string m_FullPathName;
		public XmlElementValueList_ComplexData<XmlElement_ReSyncVonPC_FotoDoku_SingleItem> m_XmlSingleItemArray = new
			XmlElementValueList_ComplexData<XmlElement_ReSyncVonPC_FotoDoku_SingleItem>("SIT");

		public CMFDokuDoc()
		{
			RootName = "IT";
		}

		public override CView CreateView()
		{
			return new CMFDokuView(this);
		}

		public override string GetProjektFilesBasePath()
		{
			return "";
		}

		public override string GetProjektFilesExtension()
		{
			return "AlmeNo";
		}

		public override string GetProjektTitle()
		{
			return "Foto-Doku";
		}

		protected override CAssistentMainPage_NewDocument CreateNewDocumentAssistent()
		{
			return null;
		}

		public override void UpdateRootComponents(XmlElementRoot Root, bool bSave, int Version)
		{
			// The item list is registered on the root element, so it is loaded and saved through
			// the root. That is why UpdateComponentsForLoadOrSave below has nothing to add.
			Root.AddXmlElement(m_XmlSingleItemArray);
		}

		protected override void UpdateComponentsForLoadOrSave(bool bSave, int Version)
		{
		}

		public MFFSFile GetFile()
		{
			return MFFSFileSystem.GetFile(m_FullPathName);
		}

		public override bool FileExists(string _Filename)
		{
			MFFSFile xFile = GetFile();
			return xFile != null && xFile.Exists;
		}

		/// <summary>
		/// The requested name is ignored, and the file remembered in OpenDocument is returned.
		/// </summary>
		public override MFFSFile GetFile(string Filename)
		{
			return GetFile();
		}

		public override Task OpenDocument(PageBaseWithProgress Parent, MFFSFile File)
		{
			// The path is stored before the base open runs, so GetFile and FileExists point at
			// this file from then on.
			m_FullPathName = File.FullName;
			return base.OpenDocument(Parent, File);
		}
	}
}
