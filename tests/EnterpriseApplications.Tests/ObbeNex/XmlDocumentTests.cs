/*
 * Round-trips a data-only document subclass through its XML file in the shared AppData folder.
 * CTestDoc registers one element of each kind in UpdateComponentsForLoadOrSave, which serves both
 * saving and loading, so the order and names there define the file layout. The tests check the
 * written XML, the values read back, failures on absent or malformed files, and CopyFromViaXml.
 */
using System.IO;
using System.Linq;
using System.Xml.Linq;
using ObbeNex.AlmeNo;
using ObbeNex.Base;
using ObbeNex.DocView;
using ObbeNex.XMLHelper;
using Xunit;

namespace EnterpriseApplications.Tests.ObbeNex
{
    [Collection("ObbeNexAppData")]
    public class XmlDocumentTests
    {
        /// <summary>A data-only document as the apps declare them (cf. CEditAuftragBaseDataDocument).</summary>
        class CTestDoc : CSimpleOnlyDataDocument
        {
            public XmlElement_ReSyncVonPC_FotoDokuItem m_Doku = new XmlElement_ReSyncVonPC_FotoDokuItem("IT");
            public CRelPath m_Bild = new CRelPath("RP", "RT");
            public XmlElementDataValueDatum m_Datum = new XmlElementDataValueDatum("D");
            public XmlElementDataValueZeit m_Zeit = new XmlElementDataValueZeit("Z");
            public XmlElementDataValueBoolean m_Closed = new XmlElementDataValueBoolean("C", false);
            public XmlElementDataValueDouble m_Menge = new XmlElementDataValueDouble("M", -1, 0);
            public XmlElementValueList_String m_Notizen = new XmlElementValueList_String("NOT", "N");

            /// <summary>
            /// As the save test's expected path shows, these arguments place the file at
            /// Test/Doku.xml under AppData.
            /// </summary>
            public CTestDoc() : base("xml", "Test", "Doku") { }
            public override string GetProjektTitle() => "Test";
            protected override void UpdateComponentsForLoadOrSave(bool bSave, int Version)
            {
                AddXmlElement(m_Doku);
                // CRelPath registers itself and is passed the save flag and version, unlike the
                // value elements, which are handed to AddXmlElement.
                m_Bild.AddXmlElement(this, bSave, Version);
                AddXmlElement(m_Datum);
                AddXmlElement(m_Zeit);
                AddXmlElement(m_Closed);
                AddXmlElement(m_Menge);
                AddXmlElement(m_Notizen);
            }
        }

        /// <summary>
        /// Builds a photo-doc entry from text and base64 photo data, and FindIndex later finds such
        /// fresh copies by their values.
        /// </summary>
        static XmlElement_ReSyncVonPC_FotoDoku_SingleItem Item(string Text, string Foto)
        {
            var i = new XmlElement_ReSyncVonPC_FotoDoku_SingleItem();
            i.m_XmlSingleText.Value = Text;
            i.m_XmlFotoDirektBase64.Value = Foto;
            return i;
        }

        [Fact]
        public void DocumentIsWrittenToItsFileAndReadBack()
        {
            var Doc = new CTestDoc();
            // The text carries a comma and quotes, and the notes carry angle brackets and an
            // ampersand, so escaping is exercised on both save and load.
            Doc.m_Doku.m_XmlSingleItemArray.GetList().Add(Item("Riss, Wand \"Nord\"", "AAEC"));
            Doc.m_Doku.m_XmlSingleItemArray.GetList().Add(Item("Decke", ""));
            Doc.m_Bild.InitRelPath_AppData("Fotos", "a.jpg");
            Doc.m_Datum.Value = new T_Datum(29, 2, 2024);
            Doc.m_Zeit.Value = new T_Zeit(7, 5, 9);
            Doc.m_Closed.Value = true;
            Doc.m_Menge.Value = 2.5;
            Doc.m_Notizen.GetList().AddRange(new[] { "eins", "<zwei & drei>" });
            // Marks the document as changed, and the save is then expected to clear the flag.
            Doc.SetModified();

            Assert.True(Doc.OnSaveDocumentNow().bSuccess);
            string Path = System.IO.Path.Combine(ObbeNexAppData.Dir, "Test", "Doku.xml");
            Assert.True(File.Exists(Path));
            // No file with the .$$$ suffix may be left behind after a successful save.
            Assert.False(File.Exists(Path + ".$$$"));
            Assert.False(Doc.m_bModified);
            XElement Root = XDocument.Load(Path).Root;
            // The root element is data, and list items are nested under their parent element
            // names.
            Assert.Equal("data", Root.Name.LocalName);
            Assert.Equal(2, Root.Element("IT").Elements("SIT").Count());
            Assert.Equal(2, Root.Element("NOT").Elements("N").Count());

            var Read = new CTestDoc();
            Assert.True(Read.OnOpenDocumentNow().bSuccess);
            Assert.Equal(0, Read.m_Doku.FindIndex(Item("Riss, Wand \"Nord\"", "AAEC")));
            Assert.Equal(1, Read.m_Doku.FindIndex(Item("Decke", "")));
            Assert.True(Read.m_Bild.IsEqual(Doc.m_Bild));
            Assert.Equal(System.IO.Path.Combine(ObbeNexAppData.Dir, "Fotos", "a.jpg"), Read.m_Bild.GetFullname());
            Assert.Equal("29.02.2024", Read.m_Datum.Value.ToString());
            // The time text shows only hours and minutes, but the seconds survive the round trip,
            // as Sekunde shows.
            Assert.Equal("07:05", Read.m_Zeit.Value.ToString());
            Assert.Equal(9, Read.m_Zeit.Value.Sekunde);
            Assert.True(Read.m_Closed.Value);
            Assert.Equal(2.5, Read.m_Menge.Value);
            Assert.Equal(new[] { "eins", "<zwei & drei>" }, Read.m_Notizen.GetList());
        }

        [Fact]
        public void OpeningFailsOnMissingOrForeignFiles()
        {
            var Doc = new CTestDoc();
            // Without an argument OnOpenDocumentNow opens m_Filename, which here names a file that
            // does not exist.
            Doc.m_Filename = "fehlt.xml";
            Assert.False(Doc.OnOpenDocumentNow().bSuccess);

            Directory.CreateDirectory(Path.Combine(ObbeNexAppData.Dir, "Test"));
            File.WriteAllText(Path.Combine(ObbeNexAppData.Dir, "Test", "fremd.xml"), "<other><D>01.01.2020</D></other>");
            File.WriteAllText(Path.Combine(ObbeNexAppData.Dir, "Test", "kaputt.xml"), "<data><M>viel</M></data>");
            File.WriteAllText(Path.Combine(ObbeNexAppData.Dir, "Test", "halb.xml"), "<data><D>31.12.1999</D>");
            // A foreign root element, a number field holding a word and an unclosed root each make
            // opening fail, and none of these attempts changes m_Filename.
            Assert.False(Doc.OnOpenDocumentNow("fremd.xml").bSuccess);
            Assert.False(Doc.OnOpenDocumentNow("kaputt.xml").bSuccess);
            Assert.False(Doc.OnOpenDocumentNow("halb.xml").bSuccess);
            Assert.Equal("fehlt.xml", Doc.m_Filename);
        }

        [Fact]
        public void CopyViaXmlReplacesTheRegisteredData()
        {
            var Src = new XmlElement_ReSyncVonPC_FotoDokuItem();
            Src.m_XmlSingleItemArray.GetList().Add(Item("neu", "AA=="));
            var Dst = new XmlElement_ReSyncVonPC_FotoDokuItem();
            Dst.m_XmlSingleItemArray.GetList().Add(Item("alt1", ""));
            Dst.m_XmlSingleItemArray.GetList().Add(Item("alt2", ""));

            // The copy drops the two old entries and holds an equal but separate object, so the
            // data passes through XML and no references are shared.
            Dst.CopyFromViaXml(Src);

            Assert.Single(Dst.m_XmlSingleItemArray.GetList());
            Assert.Equal(0, Dst.FindIndex(Src.m_XmlSingleItemArray.GetList()[0]));
            Assert.NotSame(Src.m_XmlSingleItemArray.GetList()[0], Dst.m_XmlSingleItemArray.GetList()[0]);
        }
    }
}
