using System.Collections.Generic;
using System.Threading.Tasks;
using ObbeNex.Base;
using ObbeNex.DocView;
using PelbeRen.Nutzer.XMLElement;
using PelbeRen.ZeitmgmtBase.DocView;
using PelbeRen.ZeitmgmtBase.XMLElement;

namespace PelbeRen.ZeitmgmtBase.Base
{
    /// <summary>A master-data document together with the result of its last opening.</summary>
    public class CStammdatenFileHelper<T> where T : CDocument, new()
    {
        public T m_Doc = new T();
        public CSuccessResult ResultOpen = CSuccessResult.Fehler("nicht geladen");

        public void Load()
        {
            var Doc = new T();
            ResultOpen = Doc.OnOpenDocumentNow(Doc.m_Filename);
            m_Doc = Doc;
        }
    }

    /// <summary>
    /// Look-ups in the loaded master data: users by ID or name, sites by ID and the regular working
    /// hours. Loaded on first use; Update reads the files anew (after a data update).
    /// </summary>
    public class CSeriennummernHelper
    {
        static CSeriennummernHelper _Current;
        static readonly object m_Lock = new object();

        public static CSeriennummernHelper Current
        {
            get
            {
                lock (m_Lock)
                {
                    if (_Current == null)
                    {
                        _Current = new CSeriennummernHelper();
                        _Current.LoadNow();
                    }
                    return _Current;
                }
            }
        }

        public CStammdatenFileHelper<CNutzerDoc> _NutzerFileHelper = new CStammdatenFileHelper<CNutzerDoc>();
        public CStammdatenFileHelper<CBaustellenDoc> _BaustellenFileHelper = new CStammdatenFileHelper<CBaustellenDoc>();
        public CStammdatenFileHelper<CStammdatenZeitDoc> _StammdatenZeitFileHelper = new CStammdatenFileHelper<CStammdatenZeitDoc>();

        public CNutzerDoc m_NutzerDoc => _NutzerFileHelper.m_Doc;
        public CBaustellenDoc m_BaustellenDoc => _BaustellenFileHelper.m_Doc;
        public CStammdatenZeitDoc m_StammdatenZeitDoc => _StammdatenZeitFileHelper.m_Doc;

        void LoadNow()
        {
            _NutzerFileHelper.Load();
            _BaustellenFileHelper.Load();
            _StammdatenZeitFileHelper.Load();
        }

        /// <summary>Reads the master-data files anew on a worker thread.</summary>
        public Task Update()
        {
            return Task.Run(() => { lock (m_Lock) { LoadNow(); } });
        }

        XMLElementNutzer GetNutzer(int ID, bool bAngestellter)
        {
            return m_NutzerDoc.m_Daten.GetList().Find(n => n.m_XmlID.Value == ID && n.m_XmlIstAngestellter.Value == bAngestellter);
        }

        /// <summary>Name of the worker with that ID; "" when unknown.</summary>
        public string GetMitarbeiterZuID(int ID) { return GetNutzer(ID, false)?.GetName() ?? ""; }

        /// <summary>Name of the employee with that ID; "" when unknown.</summary>
        public string GetAngestelltenZuID(int ID) { return GetNutzer(ID, true)?.GetName() ?? ""; }

        public XMLElementNutzer GetNutzerItemZuName(string Name)
        {
            return m_NutzerDoc.m_Daten.GetList().Find(n => CCompare.CompareNoCase(n.GetName(), Name) == 0);
        }

        /// <summary>The names of the workers, then the employees, skipping unknown IDs.</summary>
        public List<string> GetNutzerNamen(IList<int> MitarbeiterIDs, IList<int> AngestelltenIDs)
        {
            var Result = new List<string>();
            foreach (int ID in MitarbeiterIDs)
            {
                var n = GetNutzer(ID, false);
                if (n != null) Result.Add(n.GetName());
            }
            foreach (int ID in AngestelltenIDs)
            {
                var n = GetNutzer(ID, true);
                if (n != null) Result.Add(n.GetName());
            }
            return Result;
        }

        public XmlElementBaustellenItem GetBaustellenItemZuID(int ID)
        {
            return m_BaustellenDoc.m_Daten.GetList().Find(b => b.m_XmlID.Value == ID);
        }

        /// <summary>The regular working hours of the date's weekday, or null.</summary>
        public XmlElementRegelarbeitszeit GetRegelarbeitszeit(T_Datum Datum)
        {
            return m_StammdatenZeitDoc.m_DatenRegelarbeitszeiten.GetRegelarbeitszeit(Datum);
        }
    }
}
