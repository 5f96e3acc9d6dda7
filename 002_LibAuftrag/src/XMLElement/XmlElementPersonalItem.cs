/*
 * Holds an order's staff, stored under PERS: a staff list, a Bauleiter list and one Vorarbeiter.
 * It uses them to set up time-sheet entry. InitStdZettelEingabe must run first: it builds
 * m_PersonalBstPlaner from either the planner's resources or the order's own staff, and sets two
 * options on the edit view. The later calls read that list and treat a null list as not yet
 * initialised, falling back to the stored IDs or showing every name.
 */
using PelbeRen.BstPlaner.XMLElement;
using ObbeNex.Base;
using ObbeNex.XMLHelper;
using System.Collections.Generic;

namespace LibAuftrag.XMLElement
{
    public class XmlElementPersonalItem : XmlElementComplexData
    {
        public const string XMLName_MFAuftragPersonal_Item = "PERS";
        public const string XMLName_MFAuftragSinglePersonal_Vorarbeiter = "VORA";
        public const string XMLName_MFAuftragSinglePersonal_Item = "MAIT";
        public const string XMLName_MFAuftragSinglePersonal_BauleiterItem = "BLT";

        /// <summary>
        /// Names allowed for time-sheet entry, unique when case is ignored. The list is not
        /// registered for load or save, so it exists only after InitStdZettelEingabe has run on
        /// this instance.
        /// </summary>
        private List<string> m_PersonalBstPlaner;

        public XmlElementSinglePersonArray m_XmlPersonal = new XmlElementSinglePersonArray(XMLName_MFAuftragSinglePersonal_Item);
        public XmlElementSinglePersonArray m_XmlBauleiter = new XmlElementSinglePersonArray(XMLName_MFAuftragSinglePersonal_BauleiterItem);
        public XmlElementSinglePerson m_XmlVorarbeiter = new XmlElementSinglePerson(XMLName_MFAuftragSinglePersonal_Vorarbeiter);

        public XmlElementPersonalItem() : base(XMLName_MFAuftragPersonal_Item) { }

        protected override void UpdateComponentsForLoadOrSave(bool bSave, int Version)
        {
            AddXmlElement(m_XmlPersonal);
            AddXmlElement(m_XmlBauleiter);
            AddXmlElement(m_XmlVorarbeiter);
        }

        /// <summary>
        /// A null list contains nothing, and names match regardless of case.
        /// </summary>
        private static bool HabePersonal(List<string> Array, string Name)
        {
            if (Array == null)
            {
                return false;
            }

            foreach (string i in Array)
            {
                if (CCompare.CompareNoCase(i, Name) == 0)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Skips null or empty names and names already present in any case, so "ab" and "AB"
        /// produce one entry.
        /// </summary>
        private static void AddPersonal(List<string> Array, string Name)
        {
            if (string.IsNullOrEmpty(Name))
            {
                return;
            }
            if (!HabePersonal(Array, Name))
            {
                Array.Add(Name);
            }
        }

        /// <summary>
        /// With a planner, only resources whose m_XmlTyp is 1 or 2 contribute. Without one, the
        /// staff list and the Vorarbeiter contribute instead. The list is rebuilt on each call.
        /// </summary>
        internal void InitStdZettelEingabe(PelbeRen.ZeitmgmtStdZettel.DocView.CStdZettelView_EditBase Eingabe, XmlElementBstPlaner BstPlaner)
        {
            m_PersonalBstPlaner = new List<string>();

            if (BstPlaner != null)
            {
                foreach (XmlElementBstPlanerResource i in BstPlaner.m_XmlPlanerResourceListe.GetList())
                {
                    if (i.m_XmlTyp.Value == 1 || i.m_XmlTyp.Value == 2)
                    {
                        AddPersonal(m_PersonalBstPlaner, i.GetMitarbeiterAngestelltenName());
                    }
                }
            }
            else
            {
                foreach (XmlElementSinglePerson i in m_XmlPersonal.GetList())
                {
                    AddPersonal(m_PersonalBstPlaner, i.GetName());
                }

                AddPersonal(m_PersonalBstPlaner, m_XmlVorarbeiter.GetName());
            }

            // Free choice of employees is enabled unless exactly one name was collected: 0 or 3
            // names give true, and 1 name gives false.
            Eingabe.HabeEingabeFuerBeliebigeMitarbeiter = m_PersonalBstPlaner.Count != 1;
            Eingabe.GPSLocalisierungErmoeglichen = LibAuftrag.Base.CZugangsrechtAuftrag.Current.ZugangsInformation_MobileAuftraege.m_bGPSVerwenden.m_Value;
        }
        /// <summary>
        /// Adds the ID only once; an ID already in the list is ignored.
        /// </summary>
        private void AddID(List<int> list, int ID)
        {
            foreach (int i in list)
            {
                if (i == ID)
                {
                    return;
                }
            }

            list.Add(ID);
        }
        /// <summary>
        /// A person with both IDs set adds to both lists; negative IDs are skipped.
        /// </summary>
        private void AddID(PelbeRen.ZeitmgmtStdZettel.XMLElement.XmlElementStdZettelItem Item, XmlElementSinglePerson Person)
        {
            if (Person.m_XmlMitarbeiter.Value >= 0)
            {
                AddID(Item.m_XmlMitarbeiterIDArray.GetList(), Person.m_XmlMitarbeiter.Value);
            }

            if (Person.m_XmlAngestellter.Value >= 0)
            {
                AddID(Item.m_XmlAngestelltenIDArray.GetList(), Person.m_XmlAngestellter.Value);
            }
        }
        /// <summary>
        /// Once InitStdZettelEingabe has run, each collected name goes through
        /// EditBase.InitFromNutzer. Before that, the Vorarbeiter and staff IDs are added directly
        /// without duplicates. Both paths return true.
        /// </summary>
        internal bool InitMitAngIDArrayVonFesterVorgabe(PelbeRen.ZeitmgmtStdZettel.DocView.CStdZettelView_EditBase EditBase, PelbeRen.ZeitmgmtStdZettel.XMLElement.XmlElementStdZettelItem NewItem)
        {
            if (m_PersonalBstPlaner != null)
            {
                foreach (string i in m_PersonalBstPlaner)
                {
                    EditBase.InitFromNutzer(i, NewItem.m_XmlMitarbeiterIDArray.GetList(), NewItem.m_XmlAngestelltenIDArray.GetList());
                }

                return true;
            }

            AddID(NewItem, m_XmlVorarbeiter);

            foreach (XmlElementSinglePerson i in m_XmlPersonal.GetList())
            {
                AddID(NewItem, i);
            }

            return true;
        }
        /// <summary>
        /// Returns false when no name list exists yet. Otherwise every name is passed to
        /// EditBase.InitFromNutzer, as above.
        /// </summary>
        internal bool InitMitAngIDArrayFuerBeliebigeMitarbeiter(PelbeRen.ZeitmgmtStdZettel.DocView.CStdZettelView_EditBase EditBase, PelbeRen.ZeitmgmtStdZettel.XMLElement.XmlElementStdZettelItem NewItem)
        {
            if (m_PersonalBstPlaner == null)
            {
                return false;
            }

            foreach (string i in m_PersonalBstPlaner)
            {
                EditBase.InitFromNutzer(i, NewItem.m_XmlMitarbeiterIDArray.GetList(), NewItem.m_XmlAngestelltenIDArray.GetList());
            }

            return true;
        }

        /// <summary>
        /// True only before InitStdZettelEingabe has built the list.
        /// </summary>
        internal bool HabeMitAngAuswahlAlsStandardFestlegen(PelbeRen.ZeitmgmtStdZettel.DocView.CStdZettelView_EditBase EditBase)
        {
            return m_PersonalBstPlaner == null;
        }

        /// <summary>
        /// Without a list, every name is shown. With one, only names in the list are shown,
        /// compared regardless of case.
        /// </summary>
        internal bool ShowMitAngInAuswahl(PelbeRen.ZeitmgmtStdZettel.DocView.CStdZettelView_EditBase EditBase, string Name)
        {
            if (m_PersonalBstPlaner == null)
            {
                return true;
            }

            return HabePersonal(m_PersonalBstPlaner, Name);
        }
    }
}
