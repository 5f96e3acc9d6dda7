using System.Collections.Generic;
using ObbeNex.Base;
using PelbeRen.Termine.DocView;

namespace PelbeRen.Termine.Base
{
    /// <summary>
    /// A holiday on one date, as shown in the planners' lists.
    /// </summary>
    public class CFeiertagInfoTermin
    {
        public T_Datum m_Datum;
        public string m_Bezeichnung;
        public int m_FeiertagTyp;

        public CFeiertagInfoTermin(T_Datum _Datum, string _Bezeichnung, int _FeiertagTyp)
        {
            m_Datum = new T_Datum(_Datum);
            m_Bezeichnung = _Bezeichnung;
            m_FeiertagTyp = _FeiertagTyp;
        }
    }

    /// <summary>
    /// Holidays for the month grids and planner lists, read from the holiday document
    /// (Termine/Feiertage.XINI) that the holiday update step writes.
    /// </summary>
    public class CFeiertagVerwaltung
    {
        CFeiertagDoc m_Doc;

        /// <summary>
        /// Loads the holiday file once; bNeuLaden reads it again. Holidays recur by day and month,
        /// so one file serves every year and month asked for.
        /// </summary>
        public void EnsureCache(int Jahr, int AnzahlJahre, bool bNeuLaden)
        {
            lock (this)
            {
                if (m_Doc != null && !bNeuLaden)
                    return;
                CFeiertagDoc Doc = new CFeiertagDoc();
                Doc.m_SuccessLaden = Doc.FileExists(Doc.m_Filename) ? Doc.OnOpenDocumentNow() : CSuccessResult.OK();
                m_Doc = Doc;
            }
        }

        CFeiertagDoc GetDoc()
        {
            if (m_Doc == null)
                EnsureCache(T_Datum.Now.Jahr, 1, false);
            return m_Doc;
        }

        public void AddFeiertage(T_Datum Datum, List<CFeiertagInfoTermin> Liste, bool bAuchJahrestage)
        {
            GetDoc().AddFeiertage(Datum, Liste, bAuchJahrestage);
        }

        bool HabeTyp(T_Datum Datum, int Typ)
        {
            List<CFeiertagInfoTermin> Liste = new List<CFeiertagInfoTermin>();
            AddFeiertage(Datum, Liste, false);
            return Liste.Exists(x => x.m_FeiertagTyp == Typ);
        }

        public bool IstFeiertag(T_Datum Datum)
        {
            return HabeTyp(Datum, CFeiertagInfo.FEIERTAGTYP_FEIERTAG);
        }

        public bool IstPartiellerFeiertag(T_Datum Datum)
        {
            return HabeTyp(Datum, CFeiertagInfo.FEIERTAGTYP_PARTIELL);
        }
    }
}
