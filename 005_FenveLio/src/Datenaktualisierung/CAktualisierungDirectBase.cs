/*
 * Runs a set of data updates in the foreground as a wizard page, with subclasses supplying the
 * updates and the data-state info. Starten creates a CAssistentMainPage_AktualisierungDirect,
 * which builds a nested step that sends its callbacks (connection test, hide decisions, update
 * list, data-state info) back to the owning CAktualisierungDirectBase. Starten pushes that page
 * and then waits on a TaskCompletionSource that completes only when the page raises
 * CloseNowCompletedHandler, so callers resume after the page has closed and OnCompleted has run.
 * GetCount builds a step that is never shown, only to count the updates by network type. On close,
 * the page saves the subclass's data-state info, if there is any, before the base close logic
 * runs.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using FenveLio.Assistenten;
using ObbeNex.AssistentBase;
using ObbeNex.Base;
using ObbeNex.Pages;
using WebServerBase.Assistenten;
using WebServerBase.Datenaktualisierung;
using WebServerBase.Zugangsdaten;
using Xamarin.Forms;

namespace FenveLio.Datenaktualisierung
{
    //=========================================================
    public abstract class CAktualisierungDirectBase : IAktualisierungDirect
    //---------------------------------------------------------
    {
        /// <summary>
        /// Supplies the data-state info. The nested step forwards its GetInfoUeberDatenstand here,
        /// and the page's CloseNow saves the result only when it is not null.
        /// </summary>
        protected abstract CInfoUeberDatenstandBase GetInfoUeberDatenstand();
        /// <summary>
        /// Fills Liste with the updates to run. It is called by the nested step's
        /// AppendAktualisierungen and also by GetCount, which passes a step that is never
        /// displayed, so it should only add entries.
        /// </summary>
        protected abstract void AddAktualisierungen(CAssistentSchritt_DatenaktualisierungBase AssistentSchritt, List<CDatenaktualisierungBase> Liste);

        //-------------------------------------------------
        public virtual bool CanHideNowDirect(CDatenaktualisierungBase Aktualisierung)
        //-------------------------------------------------
        {
            // By default this hook hides nothing, and the nested step's CanHide falls through to
            // its base decision.
            return false;
        }

        //-------------------------------------------------
        protected virtual void OnCompleted()
        //-------------------------------------------------
        {
        }

        //-------------------------------------------------
        public virtual async Task Starten(PageBaseWithProgress Parent, bool _bResetAll, bool _bIgnoreMeteredOderAusgeschaltet)
        //-------------------------------------------------
        {
            // Completed only by the close handler below. Awaiting its Task keeps Starten from
            // returning until the page has closed, not just after it was pushed.
            TaskCompletionSource<bool> completionSource = new TaskCompletionSource<bool>();

            CAssistentMainPage_AktualisierungDirect Aktualisierung = new CAssistentMainPage_AktualisierungDirect(this, _bResetAll, _bIgnoreMeteredOderAusgeschaltet, GetTitle());
            // Declared before assignment so the lambda can refer to itself when it unsubscribes.
            EventHandler handler = null;
            handler = (s, e) =>
            {
                OnCompleted();
                // Removing the handler before SetResult keeps a repeated close event from calling
                // SetResult again, which would throw on an already completed TaskCompletionSource.
                Aktualisierung.CloseNowCompletedHandler -= handler;
                completionSource.SetResult(true);
            };
            Aktualisierung.CloseNowCompletedHandler += handler;
            // The returned task covers pushing the page. The actual wait for the user to finish is
            // the await on completionSource that follows.
            await Parent.StartNewPage(Aktualisierung, true);
            await completionSource.Task;
        }

        //-------------------------------------------------
        public virtual bool MitVerbindungsTest()
        //-------------------------------------------------
        {
            // By default the connection test stays in the update list; the nested step's
            // AddVerbindungstest checks this.
            return true;
        }

        //-------------------------------------------------
        public bool KannAktualisieren()
        //-------------------------------------------------
        {
            // Depends only on the stored connection type, not on anything in this instance.
            return CZugangsdaten.IstVerbindungsTypWebServer;
        }

        //-------------------------------------------------
        public void GetCount(out int CountGesamt, out int CountMetered, out int CountGenerellAusgeschaltet)
        //-------------------------------------------------
        {
            // The step gets a fresh CAssistentMainPage and an empty title only so that
            // AddAktualisierungen has a step to receive; nothing is shown.
            CAssistentSchritt_Datenaktualisierung_AktualisierungDirect AssistentSchritt = new CAssistentSchritt_Datenaktualisierung_AktualisierungDirect(new CAssistentMainPage(), this, "");
            List<CDatenaktualisierungBase> Array = new List<CDatenaktualisierungBase>();
            AddAktualisierungen(AssistentSchritt, Array);
            CountGesamt = Array.Count;
            CountMetered = 0;
            CountGenerellAusgeschaltet = 0;
            // The two checks are independent, and updates of any other network type count only
            // toward CountGesamt. For example, updates typed METERED, AUSGESCHALTET and a third
            // type give 3, 1 and 1.
            foreach (CDatenaktualisierungBase Aktual in Array)
            {
                T_DatenaktualisierungNetworkTyp NetworkTyp = Aktual.GetDatenaktualisierungNetworkTyp();
                if (NetworkTyp == T_DatenaktualisierungNetworkTyp.AUSGESCHALTET)
                {
                    CountGenerellAusgeschaltet++;
                }
                if (NetworkTyp == T_DatenaktualisierungNetworkTyp.METERED)
                {
                    CountMetered++;
                }
            }
        }

        //-------------------------------------------------
        protected virtual string GetTitle()
        //-------------------------------------------------
        {
            // Default title handed to the page, which passes it on to the nested step.
            return "Aktualisierung";
        }



        //=========================================================
        public class CAssistentSchritt_Datenaktualisierung_AktualisierungDirect : CAssistentSchritt_Datenaktualisierung_SysaLin
        //---------------------------------------------------------
        {
            /// <summary>
            /// The owner whose virtual methods decide how this step behaves.
            /// </summary>
            private CAktualisierungDirectBase m_AktualisierungDirectParent;

            //-------------------------------------------------
            public CAssistentSchritt_Datenaktualisierung_AktualisierungDirect(CAssistentMainPage _Parent, CAktualisierungDirectBase _AktualisierungDirect, string Title)
                : base(_Parent, Title)
            //-------------------------------------------------
            {
                m_AktualisierungDirectParent = _AktualisierungDirect;
            }


            //-------------------------------------------------
            protected override void AddVerbindungstest(List<CDatenaktualisierungBase> Array)
            //-------------------------------------------------
            {
                // The connection test is added only when the owner's MitVerbindungsTest returns
                // true. Otherwise the list contains just the owner's updates.
                if (m_AktualisierungDirectParent.MitVerbindungsTest() == true)
                {
                    base.AddVerbindungstest(Array);
                }
            }

            //-------------------------------------------------
            public override bool MitZugangsrecht()
            //-------------------------------------------------
            {
                // This step never requests the access-right update.
                return false;
            }


            //-------------------------------------------------
            public override bool CanHide(CDatenaktualisierungBase Aktualisierung)
            //-------------------------------------------------
            {
                // The owner can force an update to be hidden. When it does not, the base rules
                // still apply, so this hook can only add hiding, never prevent it.
                if (m_AktualisierungDirectParent.CanHideNowDirect(Aktualisierung) == true)
                {
                    return true;
                }
                return base.CanHide(Aktualisierung);
            }


            //-------------------------------------------------
            protected override void AppendAktualisierungen(List<CDatenaktualisierungBase> Array)
            //-------------------------------------------------
            {
                // Passes this step as the first argument, so the owner's updates are attached to
                // the step that actually runs.
                m_AktualisierungDirectParent.AddAktualisierungen(this, Array);
            }

            //-------------------------------------------------
            protected override CInfoUeberDatenstandBase GetInfoUeberDatenstand()
            //-------------------------------------------------
            {
                return m_AktualisierungDirectParent.GetInfoUeberDatenstand();
            }
        }


        //=========================================================
        public class CAssistentMainPage_AktualisierungDirect : CAssistentMainPage_Aktualisierung
        //---------------------------------------------------------
        {
            /// <summary>
            /// The step shown by this page, created once in the constructor.
            /// </summary>
            private CAssistentSchritt_Datenaktualisierung_AktualisierungDirect m_AssistentSchritt_Datenaktualisierung;
            private CAktualisierungDirectBase m_AktualisierungDirectParent;

            //-------------------------------------------------
            public CAssistentMainPage_AktualisierungDirect(CAktualisierungDirectBase _AktualisierungDirect, bool _bResetAll, bool _bIgnoreMeteredOderAusgeschaltet, string Title)
                : base(null, _bResetAll, _bIgnoreMeteredOderAusgeschaltet)
            //-------------------------------------------------
            {
                // This must be assigned before the step is created on the next line, because the
                // step receives this field; reversing the two lines would hand the step null.
                m_AktualisierungDirectParent = _AktualisierungDirect;
                m_AssistentSchritt_Datenaktualisierung = new CAssistentSchritt_Datenaktualisierung_AktualisierungDirect(this, m_AktualisierungDirectParent, Title);
                // Registers the step with the same reset and metered flags that the base
                // constructor received.
                SetDatenaktualisierung(m_AssistentSchritt_Datenaktualisierung, _bResetAll, _bIgnoreMeteredOderAusgeschaltet);
            }

            //-------------------------------------------------
            protected override Task CloseNow()
            //-------------------------------------------------
            {
                // The data-state info is requested again at close time and saved before
                // base.CloseNow runs.
                CInfoUeberDatenstandBase InfoUeberDatenstand = m_AktualisierungDirectParent.GetInfoUeberDatenstand();
                if (InfoUeberDatenstand != null)
                {
                    CInfoUeberDatenstandBase.SaveModifiedAsync(InfoUeberDatenstand);
                }
                return base.CloseNow();
            }
        }

    }
}
