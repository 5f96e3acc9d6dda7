/*
 * Sorted planner item list for one day, holding its own T_Datum built from the date passed in.
 */
using PelbeRen.BstPlaner.XMLElement;
using ObbeNex.Base;

namespace PelbeRen.BstPlaner.Base
{
    public class CBstPlanerTag : CBstPlanerListe
    {
        public T_Datum m_Datum;
        private string m_ListElem
        {
            get { return m_Datum.ToString();  }
        }

        public CBstPlanerTag(T_Datum _Datum)
        {
            m_Datum = new T_Datum(_Datum);
        }

    }
}
