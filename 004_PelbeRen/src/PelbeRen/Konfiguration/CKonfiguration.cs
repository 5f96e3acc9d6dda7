using System;
using System.Collections.Generic;
using ObbeNex.Base;
using ObbeNex.Controls;
using ObbeNex.Data;
using ObbeNex.Pages;
using Xamarin.Forms;

namespace PelbeRen.Konfiguration
{
    /// <summary>
    /// The app's stored configuration (property set "Konfiguration"): the light/dark design and the
    /// photo documentation's reduction. Loading it applies it to the program configuration and the photo options.
    /// </summary>
    public class CKonfiguration : CAppProperties
    {
        static readonly Lazy<CKonfiguration> _Current = new Lazy<CKonfiguration>(() =>
        {
            var Konf = new CKonfiguration();
            Konf.LoadNow();
            CProgrammKonfigurationBase.m_BackgroundForegroundDesignMode = (T_BackgroundForegroundDesignMode)Konf.m_DesignMode.m_Value;
            PelbeRen.FotoDoku.CFotoDokuOptions.Current.m_Local.m_Mode = (PelbeRen.FotoDoku.T_FotoDokuOption_Mode)Konf.m_FotoMode.m_Value;
            return Konf;
        });
        public static CKonfiguration Current => _Current.Value;

        readonly CAppPropertyInteger m_DesignMode, m_FotoMode;

        CKonfiguration() : base("Konfiguration")
        {
            m_DesignMode = new CAppPropertyInteger(this, "DM", (int)CProgrammKonfigurationBase.m_BackgroundForegroundDesignMode);
            m_FotoMode = new CAppPropertyInteger(this, "FM", (int)PelbeRen.FotoDoku.CFotoDokuOptions.Current.m_Local.m_Mode);
        }

        /// <summary>Stores the program configuration as it is now.</summary>
        public void Speichern()
        {
            m_DesignMode.m_Value = (int)CProgrammKonfigurationBase.m_BackgroundForegroundDesignMode;
            m_FotoMode.m_Value = (int)PelbeRen.FotoDoku.CFotoDokuOptions.Current.m_Local.m_Mode;
            SaveNow();
        }
    }

    /// <summary>
    /// The configuration page: the display tab; what was taken over there is stored when the page
    /// is left.
    /// </summary>
    public class PageKonfiguration : PageBaseWithProgress
    {
        public override string GetPageSubTitle()
        {
            return "Konfiguration";
        }

        protected override void AddContent(bool bIsHoriz, StackLayout Parent)
        {
            var Tabs = new List<CTabHeaderCtrlItem> { new CTabHeaderCtrlItem_KonfigurationAnzeige(this) };
            Parent.Children.Add(new CTabHeaderCtrl(Tabs, Tabs[0], this).GetMainView());
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            CKonfiguration.Current.Speichern();
        }
    }
}
