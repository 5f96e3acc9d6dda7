/*
 * Defines form items that show one stored text, an address item that looks its text up through the
 * page's parent, and the list that reads and writes all items of a form as XML. Each text item
 * keeps its value in an XML element "T" and draws it with DrawText, using the paint's stroke width
 * and no clipping. To read the list, the code takes each "IT" child, finds its "M" type child,
 * creates the matching item through CreatePDFMobilFormularItemBase and lets that item read itself.
 * Writing produces the same "IT"/"M" layout. The list also counts signature items to tell whether
 * all of them are signed.
 */
using ObbeNex.Base;
using ObbeNex.XMLHelper;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace LibAuftrag.MobilFormular
{
    #region "Text und Adresse"
    /// <summary>
    /// One class serves several item kinds: the constructor argument fixes the kind and GetTyp
    /// reports it, so each subclass only picks an enum value.
    /// </summary>
    class CPDFMobilFormularItem_SimpleTextBase : CPDFMobilFormularItemBase
    {
        T_PDFMobilFormularItem m_PDFMobilFormularItem;
        public XmlElementDataValueString m_XmlText = new XmlElementDataValueString("T");

        public CPDFMobilFormularItem_SimpleTextBase(T_PDFMobilFormularItem _PDFMobilFormularItem) : base("")
        {
            m_PDFMobilFormularItem = _PDFMobilFormularItem;
        }

        public override T_PDFMobilFormularItem GetTyp()
        {
            return m_PDFMobilFormularItem;
        }

        internal override void UpdateComponentsForLoadOrSave(XmlElementComplexData Parent)
        {
            base.UpdateComponentsForLoadOrSave(Parent);
            // Adding m_XmlText after the base components puts its "T" element into the item's load
            // and save; without this the text would be neither read nor written.
            Parent.AddXmlElement(m_XmlText);
        }

        internal override void Draw(double CurrentZoom, PageFormularAusfuellen Page, SKCanvas canvas, SKRect rcDraw, SKPaint paint)
        {
            DrawText(rcDraw, m_XmlText.Value, CurrentZoom, canvas, paint.StrokeWidth, TClipOp.NoClip, false);
        }

        /// <summary>
        /// A click does nothing, so this text changes only through code, such as the page filling
        /// empty values when it opens.
        /// </summary>
        internal override void OnClick(RenderedFrom_ImagePage Image, PageFormularAusfuellen Page)
        {
        }
    }

    /// <summary>
    /// The page fills this item's empty text with the current date on open, and overwrites it with
    /// the current date before any item is changed.
    /// </summary>
    class CPDFMobilFormularItem_AusgefuelltAm : CPDFMobilFormularItem_SimpleTextBase
    {
        public CPDFMobilFormularItem_AusgefuelltAm() : base(T_PDFMobilFormularItem.AusgefuelltAm)
        {
        }
    }

    class CPDFMobilFormularItem_Bauvorhaben : CPDFMobilFormularItem_SimpleTextBase
    {
        public CPDFMobilFormularItem_Bauvorhaben() : base(T_PDFMobilFormularItem.Bauvorhaben)
        {
        }
    }

    class CPDFMobilFormularItem_DateinameAuftrag : CPDFMobilFormularItem_SimpleTextBase
    {
        public CPDFMobilFormularItem_DateinameAuftrag() : base(T_PDFMobilFormularItem.DateinameAuftrag)
        {
        }
    }
    class CPDFMobilFormularItem_DateinameArbeitsDoku : CPDFMobilFormularItem_SimpleTextBase
    {
        public CPDFMobilFormularItem_DateinameArbeitsDoku() : base(T_PDFMobilFormularItem.DateinameArbeitsDoku)
        {
        }
    }

    class CPDFMobilFormularItem_Kostenstelle : CPDFMobilFormularItem_SimpleTextBase
    {
        public CPDFMobilFormularItem_Kostenstelle() : base(T_PDFMobilFormularItem.Kostenstelle)
        {
        }
    }

    class CPDFMobilFormularItem_Vorarbeiter : CPDFMobilFormularItem_SimpleTextBase
    {
        public CPDFMobilFormularItem_Vorarbeiter() : base(T_PDFMobilFormularItem.Vorarbeiter)
        {
        }
    }

    class CPDFMobilFormularItem_Adresse : CPDFMobilFormularItemBase
    {
        /// <summary>
        /// The stored integer defaults to 0 and is cast to T_MobilFormular_AdresseTyp with no range
        /// check.
        /// </summary>
        public XmlElementDataValueInteger m_XmlAdresseTyp = new XmlElementDataValueInteger("T", 0);

        T_MobilFormular_AdresseTyp m_AdresseTyp { get { return (T_MobilFormular_AdresseTyp)m_XmlAdresseTyp.Value; } }

        public CPDFMobilFormularItem_Adresse() : base("")
        {
        }

        public override T_PDFMobilFormularItem GetTyp()
        {
            return T_PDFMobilFormularItem.Adresse;
        }

        internal override void UpdateComponentsForLoadOrSave(XmlElementComplexData Parent)
        {
            base.UpdateComponentsForLoadOrSave(Parent);
            Parent.AddXmlElement(m_XmlAdresseTyp);
        }

        internal override void OnClick(RenderedFrom_ImagePage Image, PageFormularAusfuellen Page)
        {
        }

        internal override void Draw(double CurrentZoom, PageFormularAusfuellen Page, SKCanvas canvas, SKRect rcDraw, SKPaint _paint)
        {
            // The address is resolved at draw time through the page's parent rather than stored in
            // the item; when the lookup returns null, a fixed placeholder text is drawn instead.
            var e = Page.m_Parent.GetAdresse(m_AdresseTyp);
            string s;
            if (e == null)
            {
                s = "Platzhalter Adresse";
            }
            else
            {
                s = e.m_XmlAdresse.Value;
            }

            DrawText(rcDraw, s, CurrentZoom, canvas, _paint.StrokeWidth, TClipOp.NoClip, false);
        }
    }
    #endregion

    class CPDFMobilFormularItemArray : XmlElementDataBase
    {
        public List<CPDFMobilFormularItemBase> m_List = new List<CPDFMobilFormularItemBase>();

        internal CPDFMobilFormularItemArray() : base("PDFMobilFormular")
        {
        }

        /// <summary>
        /// Names are compared after uppercasing both sides, so "m" and "M" both match.
        /// </summary>
        string XMLName_PDFMobilFormular_Typ = "M".ToUpper();
        CSuccessResult GetTyp(System.Xml.Linq.XElement Parent, out T_PDFMobilFormularItem Typ)
        {
            // TextField is only a value for the out parameter; after a failure the caller should
            // not use Typ.
            Typ = T_PDFMobilFormularItem.TextField;
            foreach (var i in Parent.Nodes())
            {
                if (i is System.Xml.Linq.XElement e &&
                    e.Name.LocalName.ToUpper().Equals(XMLName_PDFMobilFormular_Typ))
                {
                    var v = e.Value;
                    // For "<M>3</M>", iTyp is 3 and is cast to the enum; text such as "x" fails. A
                    // number that names no enum member is still cast without a check.
                    if (!(int.TryParse(v, out int iTyp)))
                    {
                        return CSuccessResult.Fehler("Formulartyp nicht ermittelt (int erwartet)");
                    }
                    Typ = (T_PDFMobilFormularItem)iTyp;
                    return CSuccessResult.OK();
                }
            }
            // Reached only when no child element is named "M".
            return CSuccessResult.Fehler("Formulartyp nicht ermittelt");
        }

        public override CSuccessResult ReadFrom(int MainVersion, System.Xml.Linq.XElement Parent)
        {
            // Because the list is cleared first, a failed read leaves only the items read before
            // the failure.
            m_List.Clear();

            var XMLName_PDFMobilFormular_Item = "IT".ToUpper();
            foreach (var i in Parent.Nodes())
            {
                if (i is System.Xml.Linq.XElement e)
                {
                    // Any child element with another name aborts the whole read; text and comment
                    // nodes fail the XElement pattern and are skipped.
                    if (!e.Name.LocalName.ToUpper().Equals(XMLName_PDFMobilFormular_Item))
                    {
                        return CSuccessResult.Fehler("Liste darf nur " + m_XmlElementName + "-Elemente enthalten!");
                    }

                    CSuccessResult ret = GetTyp(e, out T_PDFMobilFormularItem Typ);
                    if (!CSuccessResult.Success(ret))
                    {
                        return ret;
                    }

                    // The new item reads its own contents from the same "IT" element that holds
                    // the "M" child.
                    var ot = CPDFMobilFormularItemBase.CreatePDFMobilFormularItemBase(Typ);

                    ret = ot.ReadFrom(MainVersion, e);
                    if (!CSuccessResult.Success(ret))
                    {
                        return ret;
                    }
                    m_List.Add(ot);
                }
            }

            return CSuccessResult.OK();
        }

        public override CSuccessResult WriteTo(int MainVersion, System.Xml.Linq.XElement Parent, bool bWriteAll)
        {
            var elPDF_Formular = new System.Xml.Linq.XElement("PDFMobilFormular");
            Parent.Add(elPDF_Formular);

            foreach (var item in m_List)
            {
                // Each item is written as an "IT" element whose first child "M" holds the numeric
                // type, which is the layout GetTyp looks for when reading.
                var elItem = new System.Xml.Linq.XElement("IT");
                elPDF_Formular.Add(elItem);
                elItem.Add(new System.Xml.Linq.XElement("M", (int)(item.GetTyp())));

                // Writing stops at the first item that fails, and the elements already added stay
                // in the tree.
                CSuccessResult ret = item.WriteTo(MainVersion, elItem, bWriteAll);
                if (!CSuccessResult.Success(ret))
                {
                    return ret;
                }
            }

            return CSuccessResult.OK();
        }

        /// <summary>
        /// A signature item counts as signed when its signature list has at least one entry; three
        /// signature fields with two filled give 3 and 2.
        /// </summary>
        internal void GetCountUnterschriften(out int CountGesamt, out int CountDavonUnterschrieben)
        {
            CountGesamt = 0;
            CountDavonUnterschrieben = 0;
            foreach (var item in m_List)
            {
                if (item is CPDFMobilFormularItem_Unterschrift it)
                {
                    CountGesamt++;
                    if (it.m_Unterschrift.GetList().Count > 0)
                    {
                        CountDavonUnterschrieben++;
                    }
                }
            }
        }

        /// <summary>
        /// Counted again on each read; true when there are no signature fields at all, false for 3
        /// fields with 2 signed.
        /// </summary>
        internal bool m_bAllesUnterschrieben
        {
            get
            {
                GetCountUnterschriften(out int iGesamt, out int iUnterschrieben);
                return (iGesamt == 0 || iGesamt == iUnterschrieben);
            }
        }

        /// <summary>
        /// Items are deep-copied through CreateCopy and appended without clearing, so any items
        /// already present are kept. Copying into itself returns early because adding to a list
        /// while iterating over it throws.
        /// </summary>
        internal void CopyFrom(CPDFMobilFormularItemArray Other)
        {
            if (this == Other)
            {
                return;
            }
            foreach (var item in Other.m_List)
            {
                CPDFMobilFormularItemBase o = item.CreateCopy();
                m_List.Add(o);
            }
        }
    }

}
