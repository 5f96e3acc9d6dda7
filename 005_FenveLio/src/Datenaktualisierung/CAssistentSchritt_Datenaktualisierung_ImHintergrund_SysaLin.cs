/*
 * A wizard step for updates that run in the background: it has no parent page, and IsForeground
 * returns false. The list of updates comes from a delegate given at construction. StartNow starts
 * the tasks and reports whether any update was added. The step may close only when none of its
 * updates is still running or waiting.
 */
using System;
using System.Collections.Generic;
using FenveLio.Assistenten;
using ObbeNex.Base;
using WebServerBase.Datenaktualisierung;
using WebServerBase.Assistenten;

namespace FenveLio.Datenaktualisierung
{
    //=========================================================
    public abstract class CAssistentSchritt_Datenaktualisierung_ImHintergrund_SysaLin : CAssistentSchritt_Datenaktualisierung_SysaLin
    //---------------------------------------------------------
    {
        /// <summary>
        /// Receives this step and the list to fill. It matches the shape of
        /// CAktualisierungDirectBase.AddAktualisierungen.
        /// </summary>
        public delegate void T_AppendAktualisierungenFct(CAssistentSchritt_DatenaktualisierungBase AssistentSchritt, List<CDatenaktualisierungBase> Array);

        private T_AppendAktualisierungenFct m_AppendAktualisierungenFct;
        /// <summary>
        /// Returned by MitZugangsrecht, and true by default. Because it is a public field, callers
        /// can set it to false before the tasks start, which leaves out the access-right update.
        /// </summary>
        public bool m_bBenoetigeZugangsdatenAktualisierung = true;

        //-------------------------------------------------
        public CAssistentSchritt_Datenaktualisierung_ImHintergrund_SysaLin(T_AppendAktualisierungenFct _AppendAktualisierungenFct, string _Kurzbezeichnung )
            : base(null, _Kurzbezeichnung)
        //-------------------------------------------------
        {
            m_AppendAktualisierungenFct = _AppendAktualisierungenFct;
        }


        //-------------------------------------------------
        protected override void AppendAktualisierungen(List<CDatenaktualisierungBase> Array)
        //-------------------------------------------------
        {
            // With a null delegate the list stays unchanged, so StartNow then returns false unless
            // the base adds updates of its own.
            if (m_AppendAktualisierungenFct != null)
            {
                m_AppendAktualisierungenFct(this, Array);
            }
        }


        //-------------------------------------------------
        public override bool MitZugangsrecht()
        //-------------------------------------------------
        {
            return m_bBenoetigeZugangsdatenAktualisierung;
        }


        //-------------------------------------------------
        protected override bool CanCloseDatenaktualisierung()
        //-------------------------------------------------
        {
            bool bAllesBeendet = true;
            // Every update is checked; a single update that is running or waiting keeps the step
            // open.
            foreach (CDatenaktualisierungBase Aktual in m_Aktualisierungen)
            {
                bool bShow = !CanHide(Aktual);
                if (Aktual.IstRunningOderWartestellung() == true)
                {
                    bAllesBeendet = false;
                }
            }
            return bAllesBeendet;
        }

        //-------------------------------------------------
        public bool StartNow()
        //-------------------------------------------------
        {
            // The count is read after the tasks have started, so true means at least one update
            // was added.
            base.StarteTasks();
            return CountAktualisierungen > 0;
        }


        //-------------------------------------------------
        public override bool IsForeground()
        //-------------------------------------------------
        {
            return false;
        }

    }
}
