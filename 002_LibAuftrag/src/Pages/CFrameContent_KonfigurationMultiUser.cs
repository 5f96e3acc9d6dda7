/*
 * Builds the multi-user settings form as a three-column grid of label and control rows, with
 * starting values read from the parent tab's fields. The check handlers test the device or
 * connection, put a box back to unchecked with an alert when the test fails, and then mark the
 * parent as modified. EnableDisableContent shows the dependent rows only while multi-user is
 * checked. The parent's OnUpdateData reads these controls directly to validate and store the
 * values.
 */
using System;
using Xamarin.Forms;
using Common = ObbeNex.Base.CCommon;
using LibAuftrag.NFC;
using ObbeNex.Controls;
using ObbeNex.DocView;
using ObbeNex.Base;
using WebServerBase.Zugangsdaten;

namespace LibAuftrag.Pages
{
    public class CFrameContent_KonfigurationMultiUser : CFrameContent
    {
        Grid m_MainView;

        internal CheckBox m_CheckMultiUser;
        internal Label m_LabelMultiUser;

        internal CheckBox m_CheckLogOutTaeglich;
        internal Label m_LabelLogOutTaeglich;

        internal CDialogFrame_EingabeString_MU m_EntryLogoutDauer;
        internal Label m_LabelLogoutDauer;

        internal CDialogFrame_EingabePwdFuer m_EntryPassword;
        internal Label m_LabelPassword;

        internal CheckBox m_CheckAnmeldungNFC;
        internal Label m_LabelAnmeldungNFC;

        internal CTabHeaderCtrlItem_KonfigurationMultiUser m_Parent;

        /// <summary>
        /// Shown when multi-user is switched on while the connection is not of the web-server type.
        /// </summary>
        public const string m_strNurWebServer = "Es werden nur Verbindungen via MF WebServer unterstützt.";

        /// <summary>
        /// The rows are added in a fixed order: multi-user, password, daily logout, logout minutes,
        /// then NFC. A stored minutes value of 0 is shown as an empty entry.
        /// </summary>
        public CFrameContent_KonfigurationMultiUser(CTabHeaderCtrlItem_KonfigurationMultiUser _Parent)
            : base(_Parent.m_ParentContentPage, "")
        {
            m_Parent = _Parent;

            // Main view.
            m_MainView = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
            };

            // Three columns.
            m_MainView.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) });
            // The label column takes the remaining width, a 10-unit column acts as a gap, and the
            // control column sizes to its content.
            m_MainView.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
            m_MainView.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(10, GridUnitType.Absolute) });
            m_MainView.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Auto) });

            // Check button.
            m_CheckMultiUser = new CheckBox()
            {
                IsChecked = m_Parent.m_bEnabled,
            };
            // Each box's CheckedChanged is wired to its handler. Setting IsChecked in code raises
            // it again.
            m_CheckMultiUser.CheckedChanged += (o, v) => { OnCheckMultiUser(v.Value); };

            // Text für CheckButton.
            m_LabelMultiUser = CCommon.CreateTextLabel("Verwende Mehrbenutzer");

            // Check button.
            m_CheckAnmeldungNFC = new CheckBox()
            {
                IsChecked = m_Parent.m_bAnmeldungNFCEnabled,
            };
            m_CheckAnmeldungNFC.CheckedChanged += (o, v) => { OnCheckAnmeldungNFC(v.Value); };

            // Text für CheckButton.
            m_LabelAnmeldungNFC = CCommon.CreateTextLabel("Anmeldung per NFC");

            // Check button.
            m_CheckLogOutTaeglich = new CheckBox()
            {
                IsChecked = m_Parent.m_bLogoutTaeglich,
            };
            // The daily-logout box changes no visibility, so it only marks the page as modified.
            m_CheckLogOutTaeglich.CheckedChanged += (o, v) => { m_Parent.SetModified(); };

            // Text für CheckButton.
            m_LabelLogOutTaeglich = CCommon.CreateTextLabel("Logout täglich");

            // Logout nach.
            m_EntryLogoutDauer = new CDialogFrame_EingabeString_MU(this)
            {
                m_Value = m_Parent.m_LogoutNachMinuten == 0 ? "" : string.Format("{0}", m_Parent.m_LogoutNachMinuten)
        };
            m_LabelLogoutDauer = CCommon.CreateTextLabel("Logout nach Minuten");

            // Passworteinstellung.
            m_EntryPassword = new CDialogFrame_EingabePwdFuer(this);
            // The label names the current login, whose password OnUpdateData compares with the
            // entry.
            m_LabelPassword = CCommon.CreateTextLabel(string.Format("Pwd für Login \"{0}\"", CZugangsdaten.Current.m_Login));

            // AddViewToGrid moves Row forward, so the five calls fill rows 0 to 4.
            int Row = 0;
            AddViewToGrid(m_LabelMultiUser, m_CheckMultiUser, ref Row);
            AddViewToGrid(m_LabelPassword, m_EntryPassword.GetMainView(), ref Row);
            AddViewToGrid(m_LabelLogOutTaeglich, m_CheckLogOutTaeglich, ref Row);
            AddViewToGrid(m_LabelLogoutDauer, m_EntryLogoutDauer.GetMainView(), ref Row);
            AddViewToGrid(m_LabelAnmeldungNFC, m_CheckAnmeldungNFC, ref Row);
        }

        /// <summary>
        /// Puts the label in column 0, an empty label as a spacer in column 1 and the control in
        /// column 2, all centred vertically. Then it moves Row to the next row.
        /// </summary>
        void AddViewToGrid(View lbl, View vw, ref int Row)
        {
            int Column = 0;
            lbl.VerticalOptions = LayoutOptions.Center;
            vw.VerticalOptions = LayoutOptions.Center;
            m_MainView.Children.Add(lbl, Column, Row);
            m_MainView.Children.Add(CCommon.CreateLabel(""), ++Column, Row);
            m_MainView.Children.Add(vw, ++Column, Row);
            ++Row;
        }

        protected override View CreateContent()
        {
            // Visibility is set before the grid is first returned, so hidden rows never appear
            // briefly.
            EnableDisableContent();
            return m_MainView;
        }

        void EnableDisableContent()
        {
            // Logout and NFC rows are shown only while the multi-user box is checked.
            m_CheckLogOutTaeglich.IsVisible = m_CheckMultiUser.IsChecked;
            m_LabelLogOutTaeglich.IsVisible = m_CheckMultiUser.IsChecked;

            m_EntryLogoutDauer.GetMainView().IsVisible = m_CheckMultiUser.IsChecked;
            m_LabelLogoutDauer.IsVisible = m_CheckMultiUser.IsChecked;

            m_CheckAnmeldungNFC.IsVisible = m_CheckMultiUser.IsChecked;
            m_LabelAnmeldungNFC.IsVisible = m_CheckMultiUser.IsChecked;

            // The password row also stays visible when multi-user is already on in the stored
            // options, because OnUpdateData asks for the password in that case as well, including
            // when switching it off.
            m_EntryPassword.GetMainView().IsVisible = m_CheckMultiUser.IsChecked || CMultiUserOptions.m_bEnabled;
            m_LabelPassword.IsVisible = m_CheckMultiUser.IsChecked || CMultiUserOptions.m_bEnabled;
        }

        /// <summary>
        /// The handler is async void, so the alert is awaited here and the caller does not wait for
        /// it.
        /// </summary>
        async void OnCheckAnmeldungNFC(bool bVerwendeNFC)
        {
            if (bVerwendeNFC)
            {
                // Wenn Anmeldung vornehmen möchten..
                if (!CNFCHelper.IsAvailable)//Gerät unterstützt NFC überhaupt nicht
                {
                    // Unchecking raises CheckedChanged with false, which runs this handler again.
                    // That second run only marks the page as modified and updates visibility.
                    m_CheckAnmeldungNFC.IsChecked = false;
                    await m_Parent.m_Parent.DisplayAlert("Hinweis", CTabHeaderCtrlItem_KonfigurationMultiUser.m_strNFCNotAvailable, "OK");
                }
                if (CNFCHelper.IsAvailable && !CNFCHelper.IsEnabled)//Gerät unterstützt NFC, es ist aber deaktiviert
                {
                    m_CheckAnmeldungNFC.IsChecked = false;
                    await m_Parent.m_Parent.DisplayAlert("Hinweis", CTabHeaderCtrlItem_KonfigurationMultiUser.m_strNFCNotEnabled, "OK");
                }                
            }

            // Runs after any alert, so the page is marked modified even when the box was put back.
            m_Parent.SetModified();
            EnableDisableContent();
        }

        async void OnCheckMultiUser(bool bEnableMultiUser)
        {
            if (bEnableMultiUser)
            {
                // Wenn Anmeldung vornehmen möchten..
                if (!CZugangsdaten.IstVerbindungsTypWebServer)
                {
                    // Multi-user needs a web-server connection. The box is put back, and its
                    // second CheckedChanged run hides the dependent rows again.
                    m_CheckMultiUser.IsChecked = false;
                    await m_Parent.m_Parent.DisplayAlert("Hinweis", m_strNurWebServer, "OK");
                }
                // When NFC is present but turned off, the NFC box is also cleared while multi-user
                // is being switched on.
                if (CNFCHelper.IsAvailable && !CNFCHelper.IsEnabled)//Gerät unterstützt NFC, es ist aber deaktiviert
                {
                    m_CheckAnmeldungNFC.IsChecked = false;
                    await m_Parent.m_Parent.DisplayAlert("Hinweis", CTabHeaderCtrlItem_KonfigurationMultiUser.m_strNFCNotEnabled, "OK");
                }
            }

            m_Parent.SetModified();
            EnableDisableContent();
        }
    }
}
