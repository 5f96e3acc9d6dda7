/*
 * Declares the enums for mobile forms, namely text-field input kinds, PDF form item kinds and
 * address kinds, plus an interface that returns the address for a given address kind.
 */
using PelbeRen.ZeitmgmtBase.XMLElement;

namespace LibAuftrag.MobilFormular
{
	enum T_CreateTextFieldTyp
	{
		Multiline,
		Singleline,
		Int,
		Double,
		Datum,
	}

	enum T_PDFMobilFormularItem
	{
		TextField,
		CheckBox,
		RadioButton,
		ComboBox,
		TableItem,
		Unterschrift,
		Adresse,
		AusgefuelltAm,
		Bauvorhaben,
		DateinameAuftrag,
		DateinameArbeitsDoku,
		Kostenstelle,
		Vorarbeiter,
	}

	enum T_MobilFormular_AdresseTyp
	{
		Anschrift_AGeber,
		Anschrift_Architekt,
		Anschrift_Bst,
	}

	internal interface IPageFormulareAusfuellen
	{
		XmlElementBstAnschrift GetAdresse(T_MobilFormular_AdresseTyp m_AdresseTyp);
	}
}
