/*
 * Renders a diary document as HTML: WriteBody emits the title, then five sections in a fixed
 * order, each followed by two line breaks. The first four sections are each written twice, first
 * from m_BautagebuchWerte with no suffix and then from m_RegiebuchWerte with " Regie" appended to
 * the heading. An empty list writes nothing for its part, not even the heading. Tables get
 * optional columns only when at least one entry has a value for them, so a first pass over the
 * data fixes the header and the row code must add cells in exactly that order. The WriteLeistungen
 * section takes its totals from the document-level m_StdZettel, m_MaterialVerbrauch and
 * m_MaschinenVerbrauch.
 */
using ObbeNex.HtmlHelper;
using LibAuftrag.DocView;
using LibAuftrag.XMLElement;
using System;
using System.Collections.Generic;
using PelbeRen.ZeitmgmtBase.Base;
using PelbeRen.ZeitmgmtBase.DocView;

namespace LibAuftrag.HtmlWriter
{
	public class CHtmlWriterBautagebuchFuerUnterschrift : CHtmlWriterHelper
	{
		CBautagebuchDoc m_BautagebuchDoc;


		/// <summary>
		/// Appended to section headings for the second value set, giving for example "Stundenzettel
		/// Regie".
		/// </summary>
		const string strZusatztextRegie = " Regie";

		public CHtmlWriterBautagebuchFuerUnterschrift(CBautagebuchDoc _BautagebuchDoc, CHtmlWriterBase _Writer) :
			base(_Writer)
		{
			m_BautagebuchDoc = _BautagebuchDoc;
		}
		/// <summary>
		/// Writes one table row for one item and one person; one of MitID and AngID is an ID and
		/// the other is -1. The cell order here must match the header order built in
		/// WriteStundenzettel, and each optional cell is gated by the same Helper flag as its
		/// header.
		/// </summary>
		private void ErzeugeStdZettelRow(XmlElementBtbStdZettelItem Item, CHtmlTableHelper Table, CTableStdZettelHelper Helper, int MitID, int AngID)
		{
			CHtmlTableRow Row = Table.AddRow();

			string strName = "";
			// A non-negative MitID takes precedence; when both are negative the name cell stays
			// empty.
			if (MitID >= 0)
			{
				strName = CSeriennummernHelper.Current.GetMitarbeiterZuID(MitID);
			}
			else if (AngID >= 0)
			{
				strName = CSeriennummernHelper.Current.GetAngestelltenZuID(AngID);
			}

			Row.AddCol(Item.GetDatum().ToStringShortYear());
			Row.AddCol(strName);
			Row.AddCol(Item.m_XmlZeitspanne.Value, "h", m_strDoubleFormatZeitdauer);
			Row.AddCol(Item.m_XmlZeit.Value.ToString());

			if (Helper.m_bBrauchePause)
			{
				Row.AddCol(Item.m_XmlPause.Value, "h", m_strDoubleFormatZeitdauer);
			}

			Row.AddCol(Item.GetEndeZeit().ToString());

			if (Helper.m_bBraucheStundenart)
			{
				Row.AddCol(Item.GetStundenArtText());
			}

			if (Helper.m_bBraucheRegie)
			{
				Row.AddCol(Item.m_XmlRegie.Value, "h", m_strDoubleFormatZeitdauer);
			}

			if (Helper.m_bBraucheFreieEingabe1)
			{
				// A free input whose unit is "h" uses the duration format; any other unit is shown
				// with two decimal places.
				Row.AddCol(Item.m_XmlFreierWert1.Value, CStammdatenZeitDoc.m_FreieEingabe1Einheit, CStammdatenZeitDoc.m_FreieEingabe1Einheit.Equals("h") ? m_strDoubleFormatZeitdauer : "{0:0.00}");
			}

			if (Helper.m_bBraucheFreieEingabe2)
			{
				Row.AddCol(Item.m_XmlFreierWert2.Value, CStammdatenZeitDoc.m_FreieEingabe2Einheit, CStammdatenZeitDoc.m_FreieEingabe2Einheit.Equals("h") ? m_strDoubleFormatZeitdauer : "{0:0.00}");
			}

			if (Helper.m_bBraucheUeberstunden12)
			{
				Row.AddCol(Item.m_XmlUeberstunden12.Value, "h", m_strDoubleFormatZeitdauer);
			}

			if (Helper.m_bBraucheUeberstunden25)
			{
				Row.AddCol(Item.m_XmlUeberstunden25.Value, "h", m_strDoubleFormatZeitdauer);
			}

			if (Helper.m_bBraucheLeistung)
			{
				Row.AddCol(Item.GetTextZeile_Taetigkeit());
			}

			if (Helper.m_bBraucheAusloese)
			{
				Row.AddCol(Item.GetAusloeseText());
			}
		}
		void WriteStundenzettel()
		{
			WriteStundenzettel(m_BautagebuchDoc.m_BautagebuchWerte.m_StdZettel, "");
			WriteStundenzettel(m_BautagebuchDoc.m_RegiebuchWerte.m_Werte.m_StdZettel, strZusatztextRegie);
		}
		void WriteStundenzettel(XmlElementBtbStdZettelItemArray StdZettel, string Zusatztext)
		{
			if (StdZettel.GetList().Count == 0)
			{
				return;
			}

			WriteHtmlTag("h2", "Stundenzettel" + Zusatztext);
			AddBR(1);

			CTableStdZettelHelper Helper = new CTableStdZettelHelper();
			foreach (XmlElementBtbStdZettelItem Item in StdZettel.GetList())
			{
				// First pass: an optional column is switched on as soon as one item has a value
				// for it. Magnitudes below 0.001 count as zero, so a pause of 0.0004 h adds no
				// Pause column.
				Helper.m_bBrauchePause |= Math.Abs(Item.m_XmlPause.Value) >= 0.001;
				Helper.m_bBraucheRegie |= Math.Abs(Item.m_XmlRegie.Value) >= 0.001;
				Helper.m_bBraucheFreieEingabe1 |= Math.Abs(Item.m_XmlFreierWert1.Value) >= 0.001;
				Helper.m_bBraucheFreieEingabe2 |= Math.Abs(Item.m_XmlFreierWert2.Value) >= 0.001;
				Helper.m_bBraucheUeberstunden25 |= Math.Abs(Item.m_XmlUeberstunden25.Value) >= 0.001;
				Helper.m_bBraucheUeberstunden12 |= Math.Abs(Item.m_XmlUeberstunden12.Value) >= 0.001;
				Helper.m_bBraucheLeistung |= !string.IsNullOrEmpty(Item.GetTextZeile_Taetigkeit());
				Helper.m_bBraucheStundenart |= Item.m_XmlStundenart.Value != 0;

				string strTextPruefungAusloeseAktiv = Item.GetAusloeseText();
				// The text "ohne" is treated like an empty text, so items carrying only that text
				// do not switch on the column.
				Helper.m_bBraucheAusloese |= !string.IsNullOrEmpty(strTextPruefungAusloeseAktiv) && !strTextPruefungAusloeseAktiv.Equals("ohne");
			}

			// The header order set here is the cell order that ErzeugeStdZettelRow has to follow.
			CHtmlTableHelper Table = new CHtmlTableHelper(this);
			Table.AddHeader("Datum");
			Table.AddHeader("Mit/Ang");
			Table.AddHeader("Zeit");
			Table.AddHeader("Start");
			if (Helper.m_bBrauchePause)
			{
				Table.AddHeader("Pause");
			}
			Table.AddHeader("Ende");
			if (Helper.m_bBraucheStundenart)
			{
				Table.AddHeader("Typ");
			}
			if (Helper.m_bBraucheRegie)
			{
				Table.AddHeader("Regie");
			}
			if (Helper.m_bBraucheFreieEingabe1)
			{
				Table.AddHeader(CStammdatenZeitDoc.m_FreieEingabe1Text);
			}
			if (Helper.m_bBraucheFreieEingabe2)
			{
				Table.AddHeader(CStammdatenZeitDoc.m_FreieEingabe2Text);
			}
			if (Helper.m_bBraucheUeberstunden12)
			{
				Table.AddHeader("\u00dc12.5");
			}
			if (Helper.m_bBraucheUeberstunden25)
			{
				Table.AddHeader("\u00dc25");
			}
			if (Helper.m_bBraucheLeistung)
			{
				Table.AddHeader("Leistung");
			}
			if (Helper.m_bBraucheAusloese)
			{
				Table.AddHeader("Ausl\u00f6se");
			}

			// One row is written per m_XmlMitarbeiterIDArray entry, then one per
			// m_XmlAngestelltenIDArray entry. An item with two of the first and one of the second
			// gives three rows with the same times, and an item with no IDs gives no row.
			foreach (XmlElementBtbStdZettelItem Item in StdZettel.GetList())
			{
				foreach (int iMitID in Item.m_XmlMitarbeiterIDArray.GetList())
				{
					ErzeugeStdZettelRow(Item, Table, Helper, iMitID, -1);
				}
				foreach (int iAngID in Item.m_XmlAngestelltenIDArray.GetList())
				{
					ErzeugeStdZettelRow(Item, Table, Helper, -1, iAngID);
				}
			}

			Table.Write();
		}

		void WriteMaterialverbrauch()
		{
			WriteMaterialverbrauch(m_BautagebuchDoc.m_BautagebuchWerte.m_MaterialVerbrauch, "");
			WriteMaterialverbrauch(m_BautagebuchDoc.m_RegiebuchWerte.m_Werte.m_MaterialVerbrauch, strZusatztextRegie);
		}
		void WriteMaterialverbrauch(XmlElementVerbrauchtesMaterialArray MaterialVerbrauch, string Zusatztext)
		{
			if (MaterialVerbrauch.GetList().Count == 0)
			{
				return;
			}

			WriteHtmlTag("h2", "Materialverbrauch" + Zusatztext);
			AddBR(1);

			CHtmlTableHelper Table = new CHtmlTableHelper(this);
			Table.AddHeader("Menge");
			Table.AddHeader("Kurztext");

			for (int i = 0; i < MaterialVerbrauch.GetList().Count; i++)
			{
				XmlElementVerbrauchtesMaterial Item = MaterialVerbrauch.GetList()[i];

				CHtmlTableRow Row = Table.AddRow();
				// The quantity is passed with its unit and the format "{0}"; GetKurztext receives
				// "\n" as its argument.
				Row.AddCol(Item.m_XmlVerbrauchteMenge.Value, Item.m_XmlMasseinheit.Value, "{0}");
				Row.AddCol(Item.GetKurztext("\n"));
			}

			Table.Write();
		}

		void WriteMaschinenverbrauch()
		{
			WriteMaschinenverbrauch(m_BautagebuchDoc.m_BautagebuchWerte.m_MaschinenVerbrauch, "");
			WriteMaschinenverbrauch(m_BautagebuchDoc.m_RegiebuchWerte.m_Werte.m_MaschinenVerbrauch, strZusatztextRegie);
		}
		void WriteMaschinenverbrauch(XmlElementVerbrauchteMaschinenArray MaschinenVerbrauch, string Zusatztext)
		{
			if (MaschinenVerbrauch.GetList().Count == 0)
			{
				return;
			}

			WriteHtmlTag("h2", "Maschinen" + Zusatztext);
			AddBR(1);

			CHtmlTableHelper Table = new CHtmlTableHelper(this);
			Table.AddHeader("Menge");
			Table.AddHeader("Kurztext");

			for (int i = 0; i < MaschinenVerbrauch.GetList().Count; i++)
			{
				XmlElementVerbrauchteMaschine Item = MaschinenVerbrauch.GetList()[i];

				CHtmlTableRow Row = Table.AddRow();
				Row.AddCol(Item.m_XmlBedarf.Value, Item.m_XmlEinheit.Value, "{0}");
				Row.AddCol(Item.m_XmlBezeichnung.Value);
			}

			Table.Write();
		}

		void WriteNotizen()
		{
			WriteNotizen(m_BautagebuchDoc.m_BautagebuchWerte.m_XmlNotizen, "");
			WriteNotizen(m_BautagebuchDoc.m_RegiebuchWerte.m_Werte.m_XmlNotizen, strZusatztextRegie);
		}
		/// <summary>
		/// Each note is written as plain text followed by one line break.
		/// </summary>
		void WriteNotizen(ObbeNex.XMLHelper.XmlElementValueList_String XmlNotizen, string Zusatztext)
		{
			if (XmlNotizen.GetList().Count == 0)
			{
				return;
			}

			WriteHtmlTag("h2", "Notizen" + Zusatztext);
			AddBR(1);
			foreach (string strNotiz in XmlNotizen.GetList())
			{
				AddPlainText(strNotiz);
				AddBR(1);
			}
		}
		/// <summary>
		/// Pairs one text entry with booking figures looked up by its m_XmlLeistungGuid. The
		/// figures are read once in the constructor, so later changes to the document's arrays do
		/// not reach an existing instance.
		/// </summary>
		class CHtmlViewLeistungItem
		{
			internal XmlElementLeistungsKurztext m_Item;

			internal double m_GebuchteZeit;
			internal int m_GebuchtesMaterial;
			internal int m_GebuchteMaschinen;

			public CHtmlViewLeistungItem(XmlElementLeistungsKurztext _Item, CBautagebuchDoc BautagebuchDoc)
			{
				m_Item = _Item;

				m_GebuchteZeit = BautagebuchDoc.m_StdZettel.GetSummeFuer(m_Item.m_XmlLeistungGuid.Value);
				m_GebuchtesMaterial = BautagebuchDoc.m_MaterialVerbrauch.GetAnzahlBuchungenFuer(m_Item.m_XmlLeistungGuid.Value);
				m_GebuchteMaschinen = BautagebuchDoc.m_MaschinenVerbrauch.GetAnzahlBuchungenFuer(m_Item.m_XmlLeistungGuid.Value);
			}
			/// <summary>
			/// An entry counts as relevant when it has booked time, material or machine bookings, a
			/// positive m_XmlIstMenge, or is marked done; otherwise it is left out of the output.
			/// </summary>
			public bool IstRelevant()
			{
				if (m_GebuchteZeit > 0)
				{
					return true;
				}

				if (m_GebuchtesMaterial > 0)
				{
					return true;
				}

				if (m_GebuchteMaschinen > 0)
				{
					return true;
				}

				if (m_Item.m_XmlIstMenge.Value > 0)
				{
					return true;
				}

				if (m_Item.m_XmlLeistungErledigt.Value)
				{
					return true;
				}

				return false;
			}
		}
		void WriteLeistungen()
		{
			// Relevant entries are kept in the order of m_LeistungsKurztexteArray; if none remain,
			// the section is omitted, heading included.
			List<CHtmlViewLeistungItem> m_Leistungen = new List<CHtmlViewLeistungItem>();
			foreach (XmlElementLeistungsKurztext Item in m_BautagebuchDoc.m_LeistungsKurztexteArray.GetList())
			{
				CHtmlViewLeistungItem HtmlItem = new CHtmlViewLeistungItem(Item, m_BautagebuchDoc);
				if (HtmlItem.IstRelevant())
				{
					m_Leistungen.Add(HtmlItem);
				}
			}

			if (m_Leistungen.Count == 0)
			{
				return;
			}

			// Each flag switches on a table column when at least one kept entry needs it.
			bool bHatIstMenge = false;
			bool bHatZeit = false;
			bool bHatMat = false;
			bool bHatMasch = false;
			bool bHatErledigt = false;
			foreach (CHtmlViewLeistungItem Item in m_Leistungen)
			{
				bHatIstMenge |= Item.m_Item.m_XmlIstMenge.Value > 0;
				bHatZeit |= Item.m_GebuchteZeit > 0;
				bHatMat |= Item.m_GebuchtesMaterial > 0;
				bHatMasch |= Item.m_GebuchteMaschinen > 0;
				// This flag is set by an entry that is not done; when every kept entry is done,
				// the erledigt column is left out.
				bHatErledigt |= !Item.m_Item.m_XmlLeistungErledigt.Value;
			}

			WriteHtmlTag("h2", "Leistung");
			AddBR(1);

			// With no optional column to show, the texts go into a bulleted list instead of a
			// table. Entries that are relevant only because they are done, with no quantity, time
			// or bookings, end up here.
			if (!bHatIstMenge && !bHatZeit && !bHatMat && !bHatMasch && !bHatErledigt)
			{
				WriteHtmlTag("ul", () =>
					{
						foreach (var Item in m_Leistungen)
						{
							WriteHtmlTag("li", Item.m_Item.m_XmlKurztext.Value);
						}
					});

				return;
			}

			CHtmlTableHelper Table = new CHtmlTableHelper(this);
			if (bHatIstMenge)
			{
				Table.AddHeader("Menge");
			}
			if (bHatZeit)
			{
				Table.AddHeader("Zeit");
			}
			if (bHatMat)
			{
				Table.AddHeader("#MatBuch");
			}
			if (bHatMasch)
			{
				Table.AddHeader("#Masch");
			}
			if (bHatErledigt)
			{
				Table.AddHeader("erledigt");
			}
			Table.AddHeader("Text");

			foreach (CHtmlViewLeistungItem Item in m_Leistungen)
			{
				CHtmlTableRow Row = Table.AddRow();
				// Within an enabled column, entries without a positive value get an empty cell, so
				// the cells after it stay under the right headers.
				if (bHatIstMenge)
				{
					if (Item.m_Item.m_XmlIstMenge.Value > 0)
					{
						Row.AddCol(Item.m_Item.m_XmlIstMenge.Value, Item.m_Item.m_XmlMass.Value, "{0}");
					}
					else
					{
						Row.AddCol("");
					}
				}
				if (bHatZeit)
				{
					if (Item.m_GebuchteZeit > 0)
					{
						Row.AddCol(Item.m_GebuchteZeit, "h", m_strDoubleFormatZeitdauer);
					}
					else
					{
						Row.AddCol("");
					}
				}

				if (bHatMat)
				{
					if (Item.m_GebuchtesMaterial > 0)
					{
						// Booking counts are passed with the unit "mal" and the format "{0}".
						Row.AddCol(Item.m_GebuchtesMaterial, "mal", "{0}");
					}
					else
					{
						Row.AddCol("");
					}
				}
				if (bHatMasch)
				{
					if (Item.m_GebuchteMaschinen > 0)
					{
						Row.AddCol(Item.m_GebuchteMaschinen, "mal", "{0}");
					}
					else
					{
						Row.AddCol("");
					}
				}

				if (bHatErledigt)
				{
					Row.AddCol(Item.m_Item.m_XmlLeistungErledigt.Value ? "ja" : "nein");
				}

				// The text column is always present and always last.
				Row.AddCol(Item.m_Item.m_XmlKurztext.Value);
			}

			Table.Write();
		}
		/// <summary>
		/// The two line breaks after each section call are written even when that section wrote
		/// nothing.
		/// </summary>
		protected override void WriteBody()
		{
			WriteHtmlTag("h1", m_Title);

			WriteStundenzettel();
			AddBR(2);

			WriteMaterialverbrauch();
			AddBR(2);

			WriteMaschinenverbrauch();
			AddBR(2);

			WriteNotizen();
			AddBR(2);

			WriteLeistungen();
			AddBR(2);
		}
	}
}
