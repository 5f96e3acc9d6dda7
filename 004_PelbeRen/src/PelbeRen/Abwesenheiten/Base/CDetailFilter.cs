/*
 * Four filters share one base. The base constructor wires a tap handler that opens the details
 * page with the filter itself, AddData collects the absences for which the virtual Passt holds,
 * and GetFilterAlsText names the filter. Each subclass narrows Passt by calling the base check
 * first and then adding its own condition. Each subclass extends the text the same way, with the
 * separator placed between the parts.
 */
using System.Collections.Generic;
using ObbeNex.Pages;
using PelbeRen.Abwesenheiten.Pages;
using PelbeRen.Abwesenheiten.XMLElement;
using Xamarin.Forms;

namespace PelbeRen.Abwesenheiten.Base
{
    /// <summary>
    /// The absences behind one figure of the overview: AddData keeps the entries that match, and a
    /// tap on the figure (gesture) opens them in a details page.
    /// </summary>
    public abstract class CDetailFilter
    {
        public List<XmlElementAbwesenheit> m_Daten = new List<XmlElementAbwesenheit>();
        public TapGestureRecognizer gesture;
        protected string m_Person;

        protected CDetailFilter(PageBaseWithProgress Parent, string _Person)
        {
            m_Person = _Person;
            gesture = new TapGestureRecognizer();
            // The handler captures this, so the details page shows m_Daten as it stands at the
            // moment of the tap, including entries added after construction.
            gesture.Tapped += async (s, e) => await Parent.StartNewPage(new UeberblickAbwesenheitenDetailsPage(this), true);
        }

        protected virtual bool Passt(XmlElementAbwesenheit Item)
        {
            // This is plain string equality: exact and case-sensitive, with no trimming.
            return Item.GetPersonalAlsText() == m_Person;
        }

        public void AddData(XmlElementAbwesenheit Item)
        {
            if (Passt(Item))
                m_Daten.Add(Item);
        }

        public virtual string GetFilterAlsText(string Trenner)
        {
            return m_Person;
        }
    }

    public class CDetailFilter_Person : CDetailFilter
    {
        public CDetailFilter_Person(PageBaseWithProgress Parent, string _Person) : base(Parent, _Person) { }
    }

    public class CDetailFilter_PersonJahr : CDetailFilter
    {
        protected int m_Jahr;

        public CDetailFilter_PersonJahr(PageBaseWithProgress Parent, string _Person, int _Jahr) : base(Parent, _Person)
        {
            m_Jahr = _Jahr;
        }

        protected override bool Passt(XmlElementAbwesenheit Item)
        {
            return base.Passt(Item) && Item.m_XmlDatum.Value.Jahr == m_Jahr;
        }

        public override string GetFilterAlsText(string Trenner)
        {
            return base.GetFilterAlsText(Trenner) + Trenner + m_Jahr;
        }
    }

    public class CDetailFilter_PersonTyp : CDetailFilter
    {
        protected int m_Typ;

        public CDetailFilter_PersonTyp(PageBaseWithProgress Parent, string _Person, int _Typ) : base(Parent, _Person)
        {
            m_Typ = _Typ;
        }

        protected override bool Passt(XmlElementAbwesenheit Item)
        {
            return base.Passt(Item) && Item.m_XmlTyp.Value == m_Typ;
        }

        public override string GetFilterAlsText(string Trenner)
        {
            // With Trenner ", " and m_Typ 2, the text is the person, then ", ", then "Krank". An
            // unknown type such as 9 gives "Typ 9" instead.
            return base.GetFilterAlsText(Trenner) + Trenner + CAbwesenheitTyp.m_Current.GetText(m_Typ);
        }
    }

    /// <summary>
    /// This class derives from the type filter, so Passt requires person, type and year together,
    /// and the text lists them in that order.
    /// </summary>
    public class CDetailFilter_PersonTypJahr : CDetailFilter_PersonTyp
    {
        int m_Jahr;

        public CDetailFilter_PersonTypJahr(PageBaseWithProgress Parent, string _Person, int _Typ, int _Jahr) : base(Parent, _Person, _Typ)
        {
            m_Jahr = _Jahr;
        }

        protected override bool Passt(XmlElementAbwesenheit Item)
        {
            return base.Passt(Item) && Item.m_XmlDatum.Value.Jahr == m_Jahr;
        }

        public override string GetFilterAlsText(string Trenner)
        {
            return base.GetFilterAlsText(Trenner) + Trenner + m_Jahr;
        }
    }
}
