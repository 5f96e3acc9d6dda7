/*
 * Checks opening the default master data file. With no file the error contains "noch keine". With
 * exactly one file it opens. With two files the error contains "Mehrere".
 */
using ObbeNex.Base;
using PelbeRen.Posten.DocView;
using PelbeRen.Posten.XMLElement;
using Xunit;

namespace EnterpriseApplications.Tests.PelbeRen
{
    [Collection("ObbeNexAppData")]
    public class StammdatenTests
    {
        [Fact]
        public void DefaultFileOpensOnlyWhenExactlyOneFileIsHeld()
        {
            var Doc = new CPostenDoc();
            // Deletes every held file, so the first open finds none.
            foreach (var Datei in Doc.GetDateien())
                Datei.DeleteIfExists();
            Assert.Contains("noch keine", CSuccessResult.GetFehlermeldung(Doc.OpenDefaultFileNow().Result));

            var Posten = new XmlElementPosten();
            Posten.m_XmlNummer.Value = "01.001";
            Posten.m_XmlKText.Value = "Dachrinne";
            Posten.m_XmlLText.Value = "Dachrinne aus Zink montieren";
            Doc.m_Daten.m_XmlData.GetList().Add(Posten);
            Assert.True(CSuccessResult.Success(Doc.OnSaveDocumentNow("Stamm.pos")));

            var Geladen = new CPostenDoc();
            Assert.True(CSuccessResult.Success(Geladen.OpenDefaultFileNow().Result));
            var Eintrag = Assert.Single(Geladen.GetEintraege());
            // The entry text joins the number and the short text. Match("zink") finds the long
            // text regardless of case.
            Assert.Equal("01.001 Dachrinne", Eintrag.m_Text);
            Assert.True(Eintrag.Match("zink"));

            // Saving the same data under a second name leaves two files, so a new document cannot
            // pick a default.
            Assert.True(CSuccessResult.Success(Doc.OnSaveDocumentNow("Zweit.pos")));
            Assert.Contains("Mehrere", CSuccessResult.GetFehlermeldung(new CPostenDoc().OpenDefaultFileNow().Result));
        }
    }
}
