/*
 * Holds and edits the time values of one time sheet entry as public fields that other tabs read;
 * for example, the hour-type tab reads m_StartDatum. The end time is never stored: it is always
 * start plus productive plus pause, so each picker handler rebalances m_Produktiv and m_Pause to
 * keep the end time that its field implies. BuildInput adds the rows. Optional rows depend on
 * access rights and master data, and AddAbstand only marks that a separator is due before the next
 * row that is actually added. All durations are hours as doubles rounded to two decimals, and
 * CheckData validates the combination before saving.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using ObbeNex;
using ObbeNex.Controls;
using ObbeNex.Base;
using ObbeNex.Pages;


namespace PelbeRen.ZeitmgmtStdZettel.Pages
{
    public class CTabHeaderCtrlItem_Zeiten : CTabHeaderCtrlItem_GridValueInput
    {
        
        /// <summary>
        /// Defaults to today. OnClickedDatum fills in times from the working-hours rule only when a
        /// different date is chosen.
        /// </summary>
        public ObbeNex.Base.T_Datum m_StartDatum = ObbeNex.Base.T_Datum.Now;
        public ObbeNex.Base.T_Zeit m_StartZeit = ObbeNex.Base.T_Zeit.Now;

        /// <summary>
        /// Hours as a decimal. Together with m_Pause and m_StartZeit it defines the end time.
        /// </summary>
        public double m_Produktiv = 0;        
        /// <summary>
        /// m_DavonRegie, m_Ueberstunden12 and m_Ueberstunden25 are parts of m_Produktiv. Their sum
        /// may exceed it by no more than 0.01.
        /// </summary>
        public double m_DavonRegie = 0;
        public double m_Pause = 0;

        /// <summary>
        /// The unit comes from master data. With unit "h" the value is hours and is edited as a
        /// time span.
        /// </summary>
        public double m_FreierWert1 = 0;
        public double m_FreierWert2 = 0;

        public double m_Ueberstunden12 = 0;
        public double m_Ueberstunden25 = 0;

        /// <summary>
        /// Index into the three Auslöse texts offered by OnClickedAusloese.
        /// </summary>
        public int m_AusloeseIndex = 0;

        /// <summary>
        /// May be null; OnClickedDatum skips prefilling in that case.
        /// </summary>
        private DocView.CStdZettelDoc m_StdZettelDoc;

        public CTabHeaderCtrlItem_Zeiten(DocView.CStdZettelView_EditBase _Parent)
            : base(_Parent, "Zeiten")
        {
            m_StdZettelDoc = _Parent.m_StdZettelDoc;            
        }

        /// <summary>
        /// Row order is fixed here. If none of the Regie and overtime rows is added, the first
        /// AddAbstand flag simply stays set, so only one separator appears before the next row that
        /// is added.
        /// </summary>
        public void BuildInput()
        {
            AddInput("Datum", GetTextDatum, OnClickedDatum);
            AddInput("Beginn", GetTextStartZeit, OnClickedStartZeit);
            AddInput("Ende", GetTextEndeZeit, OnClickedEndeZeit);
            AddInput("davon Pause", GetTextPause, OnClickedPause);
            AddInput("davon produktiv", GetTextProduktiv, OnClickedProduktiv);

            AddAbstand();

            AddInputRegie();
            AddInputU12();
            AddInputU25();

            AddAbstand();

            AddInputFreieEingabe1();
            AddInputFreieEingabe2();
            AddAbstand();
            AddInputAusloese();

            
        }



 
        /// <summary>
        /// The optional rows are virtual so that a subclass can change which rows appear without
        /// touching BuildInput.
        /// </summary>
        protected virtual bool HabeInputRegie()
        {
            return WebServerBase.Zugriffsrechte.CZugangsrecht.Current.ZugangsInformation_StdZettel.m_HabeErweiterteEingabe_EingabeRegiestunden;
        }
        protected virtual void AddInputRegie()
        {
            if (HabeInputRegie())
            {
                AddInput("davon Regie", GetTextRegie, OnClickedRegie);
            }            
        }

        protected virtual bool HabeInputU25()
        {
           return WebServerBase.Zugriffsrechte.CZugangsrecht.Current.ZugangsInformation_StdZettel.m_HabeErweiterteEingabe_EingabeU25;
        }
        protected virtual void AddInputU25()
        {
            if (HabeInputU25())
            {
                AddInput("davon ÜbStd 25%", GetTextUeberstunden25, OnClickedUeberstunden25);
            }
        }

        protected virtual bool HabeInputU12()
        {
            return WebServerBase.Zugriffsrechte.CZugangsrecht.Current.ZugangsInformation_StdZettel.m_HabeErweiterteEingabe_EingabeU125;
        }
        protected virtual void AddInputU12()
        {
            if (HabeInputU12())
            {
                AddInput("davon ÜbStd 12.5%", GetTextUeberstunden12, OnClickedUeberstunden12);
            }
        }

        
        /// <summary>
        /// Needs both the access right and a non-empty label text in the master data.
        /// </summary>
        protected virtual bool HabeInputFreieEingabe1()
        {            
            if (!WebServerBase.Zugriffsrechte.CZugangsrecht.Current.ZugangsInformation_StdZettel.m_HabeErweiterteEingabe_EingabeFreieEingabe1)
            {
                return false;
            }
            ZeitmgmtBase.Base.CStammdatenZeitmgmtXml AktStammdaten = ZeitmgmtBase.DocView.CStammdatenZeitDoc.m_Cache.m_StammdatenZeitmgmtXml;
            if (string.IsNullOrEmpty(AktStammdaten.m_XmlFreieEingabe1Text.Value))
            {
                return false;
            }

            return true;
        }
        protected virtual void AddInputFreieEingabe1()
        {
            if (HabeInputFreieEingabe1())
            {
                ZeitmgmtBase.Base.CStammdatenZeitmgmtXml AktStammdaten = ZeitmgmtBase.DocView.CStammdatenZeitDoc.m_Cache.m_StammdatenZeitmgmtXml;
                string Label = string.IsNullOrEmpty(AktStammdaten.m_XmlFreieEingabe1Text.Value) ? "freie Eingabe 1" : AktStammdaten.m_XmlFreieEingabe1Text.Value;

                AddInput(Label, GetTextFreieEingabe1, OnClickedFreieEingabe1);
            }
        }

        protected virtual bool HabeInputFreieEingabe2()
        {
            if (!WebServerBase.Zugriffsrechte.CZugangsrecht.Current.ZugangsInformation_StdZettel.m_HabeErweiterteEingabe_EingabeFreieEingabe2)
            {
                return false;
            }
            ZeitmgmtBase.Base.CStammdatenZeitmgmtXml AktStammdaten = ZeitmgmtBase.DocView.CStammdatenZeitDoc.m_Cache.m_StammdatenZeitmgmtXml;
            if (string.IsNullOrEmpty(AktStammdaten.m_XmlFreieEingabe2Text.Value))
            {
                return false;
            }            
            return true;
        }
        protected virtual void AddInputFreieEingabe2()
        {
            if (HabeInputFreieEingabe2())
            {
                ZeitmgmtBase.Base.CStammdatenZeitmgmtXml AktStammdaten = ZeitmgmtBase.DocView.CStammdatenZeitDoc.m_Cache.m_StammdatenZeitmgmtXml;
                string Label = string.IsNullOrEmpty(AktStammdaten.m_XmlFreieEingabe2Text.Value) ? "freie Eingabe 2" : AktStammdaten.m_XmlFreieEingabe2Text.Value;

                AddInput(Label, GetTextFreieEingabe2, OnClickedFreieEingabe2);
            }
        }
        /// <summary>
        /// Depends only on the access right; no master data is needed.
        /// </summary>
        protected virtual bool HabeInputAusloese()
        {
            if (!WebServerBase.Zugriffsrechte.CZugangsrecht.Current.ZugangsInformation_StdZettel.m_HabeErweiterteEingabe_EingabeAusloese)
            {
                return false;
            }
            return true;
        }        
        protected virtual void AddInputAusloese()
        {
            if (HabeInputAusloese())
            {
                AddInput("Auslöse", GetTextAusloese, OnClickedAusloese);
            }
        }

        /// <summary>
        /// Pending-separator flag, consumed by the next AddInput call.
        /// </summary>
        private bool m_bAbstand = false;
        private void AddAbstand()
        {
            m_bAbstand = true;
        }


        /// <summary>
        /// Hides the base AddInput with new, so only calls through this type insert the pending
        /// separator; a call through a base-typed reference bypasses it.
        /// </summary>
        public new CValueInputHelper AddInput(string _TitleLabel, T_GridValueInput_GetTextFct GetTextFct, T_StartAction OnClickedFct, T_GridValueInput_ShowInputFct _ShowInputFct = null)
        {
            if (m_bAbstand)
            {
                AddTrennungslinie(true, false);
                m_bAbstand = false;
            }
            return base.AddInput(_TitleLabel, GetTextFct, OnClickedFct, _ShowInputFct);            
        }







        /// <summary>
        /// Productive time comes from GetNettoZeitspanne rather than from a stored field; the end
        /// time then follows from start, productive and pause.
        /// </summary>
        internal void InitFrom(XMLElement.XmlElementStdZettelItem InitalItem)
        {
            m_StartDatum = InitalItem.m_Zeitstempel_Datum;
            m_StartZeit = InitalItem.m_Zeitstempel_Zeit;
            
            m_Produktiv = InitalItem.GetNettoZeitspanne();

            m_DavonRegie = InitalItem.m_XmlRegie.Value;            
            m_Pause = InitalItem.m_XmlPause.Value;
            m_FreierWert1 = InitalItem.m_XmlFreierWert1.Value;
            m_FreierWert2 = InitalItem.m_XmlFreierWert2.Value;
            m_Ueberstunden12 = InitalItem.m_XmlUeberstunden12.Value;
            m_Ueberstunden25 = InitalItem.m_XmlUeberstunden25.Value;
            m_AusloeseIndex = InitalItem.m_XmlAusloesungIndex.Value;

            OnChanged();            
        }

        /// <summary>
        /// Returns the name or message of the first failing check, or null when all pass. Example:
        /// start 08:00, produktiv 8 and pause 0.5 give an end of 16:30; Regie 6 plus 12.5% overtime
        /// 2.5 is 8.5, which is more than 8 + 0.01, so the last check fails.
        /// </summary>
        public override string CheckData()
        {
            if (!GetEndeZeit().IsValid())
            {
                return "Endezeit";
            }
            if (!m_StartZeit.IsValid())
            {
                return "Startzeit";
            }
            if (m_StartZeit.Compare(GetEndeZeit()) > 0)
            {
                return "Startzeit größer Endezeit";
            }

            if (m_Produktiv < 0)
            {
                return "Produktiv";
            }
            if (m_Pause < 0)
            {
                return "Pause";
            }
            // Rejects an entry whose total length is under 0.01 hours, including a zero duration.
            if (m_Produktiv + m_Pause < 0.01)
            {
                return "Produktiv+Pause";
            }

            const double Eps = 0.01;
            if (CCompare.Compare(m_DavonRegie + m_Ueberstunden12 + m_Ueberstunden25, m_Produktiv, Eps) > 0)
            {
                return "\"Davon\" größer Produktiv";
            }

            return null;
        }



        #region Input-Eigaben
        private string GetZeitText(double Val)
        {            
            return new T_ZeitSpanne(Val).ToString();
        }
        private string GetTextDatum()
        {
            return m_StartDatum.ToString();
        }
        private string GetTextStartZeit()
        {
            return m_StartZeit.ToString();
        }
        private string GetTextProduktiv()
        {
            return GetZeitText(m_Produktiv);
        }
        private string GetTextRegie()
        {
            return GetZeitText(m_DavonRegie);
        }
        private string GetTextUeberstunden12()
        {
            return GetZeitText(m_Ueberstunden12);
        }
        private string GetTextUeberstunden25()
        {
            return GetZeitText(m_Ueberstunden25);
        }
        private string GetTextAusloese()
        {
            return ZeitmgmtBase.XMLElement.XmlElementZeitItemBase.GetAusloeseText(m_AusloeseIndex);
        }
        private string GetTextPause()
        {
             return GetZeitText(m_Pause);
        }
        /// <summary>
        /// With unit "h" the value is shown as a time span; otherwise it is the number formatted
        /// with two decimals, followed by the unit.
        /// </summary>
        private string GetTextFreieEingabe(double Value, string Einheit)
        {
            if (IstFreieEingabeStunden(Einheit))
            {
                return GetZeitText(Value);
            }
            return $"{CCommon.FormatLocale(Value, 2, true)} {Einheit}";           
        }
        private string GetTextFreieEingabe1()
        {
            
            ZeitmgmtBase.Base.CStammdatenZeitmgmtXml AktStammdaten = ZeitmgmtBase.DocView.CStammdatenZeitDoc.m_Cache.m_StammdatenZeitmgmtXml;
            return GetTextFreieEingabe(m_FreierWert1, AktStammdaten.m_XmlFreieEingabe1Einheit.Value);           
        }
        private string GetTextFreieEingabe2()
        {
            ZeitmgmtBase.Base.CStammdatenZeitmgmtXml AktStammdaten = ZeitmgmtBase.DocView.CStammdatenZeitDoc.m_Cache.m_StammdatenZeitmgmtXml;
            return GetTextFreieEingabe(m_FreierWert2, AktStammdaten.m_XmlFreieEingabe2Einheit.Value);
        }

        /// <summary>
        /// Works on a copy, so m_StartZeit is not moved. Example: start 07:00, produktiv 8 and
        /// pause 0.75 give 15:45.
        /// </summary>
        public ObbeNex.Base.T_Zeit GetEndeZeit()
        {
            var Result = new ObbeNex.Base.T_Zeit(m_StartZeit);
            Result.Add(m_Produktiv + m_Pause);
            return Result;
        }

        private string GetTextEndeZeit()
        {

            
            return GetEndeZeit().ToString();
        }






        /// <summary>
        /// Picking a date other than today, with a document and a working-hours rule present,
        /// prefills the times. The start is the end of that day's last entry, taking the rule's
        /// pause only if that start is before 12:00; with no entry the rule's start and pause are
        /// used. Productive time is the rule's end (start + pause + hours) minus the start, floored
        /// at 0, minus the pause. Example: rule 07:00, pause 0.5, 8 hours gives an end of 15:30; a
        /// last end of 10:00 gives pause 0.5 and produktiv 5.0, while a last end of 13:00 gives
        /// pause 0 and produktiv 2.5.
        /// </summary>
        private void OnClickedDatum()
        {
            ObbeNex.Base.CDialogDatePicker DatePicker = new ObbeNex.Base.CDialogDatePicker(m_Parent, m_StartDatum, "Datum wählen");
            DatePicker.OnChangedDate += (e, Date) =>
            {
                // Copies into the existing object rather than replacing the reference.
                m_StartDatum.CopyFrom(Date);

                if (m_StartDatum.Compare(T_Datum.Now) != 0)
                {
                    if (m_StdZettelDoc is not null)
                    {
                        ZeitmgmtBase.XMLElement.XmlElementRegelarbeitszeit Reg = ZeitmgmtBase.Base.CSeriennummernHelper.Current.GetRegelarbeitszeit(m_StartDatum);

                        if (Reg is not null)
                        {
                            XMLElement.XmlElementStdZettelItem LetzteEndezeit = m_StdZettelDoc.GetItemLetzteEndeZeitVon(m_StartDatum);
                            if (LetzteEndezeit is not null)
                            {
                                m_StartZeit = LetzteEndezeit.GetEndeZeit();
                                if (m_StartZeit.Compare(new T_Zeit(12, 0, 0)) < 0)
                                {
                                    m_Pause = Reg.m_XmlPausenzeit.Value;
                                }
                                else
                                {
                                    m_Pause = 0;
                                }
                            }
                            else
                            {
                                m_StartZeit = new T_Zeit(Reg.m_XmlArbeitsbeginn.Value);
                                m_Pause = Reg.m_XmlPausenzeit.Value;
                            }
                            T_Zeit RegEndeZeit = new T_Zeit(Reg.m_XmlArbeitsbeginn.Value);
                            RegEndeZeit.Add(Reg.m_XmlPausenzeit.Value + Reg.m_XmlStunden.Value);

                            double OverAll = Math.Max(RegEndeZeit.Sub(m_StartZeit).GetTotalSeconds() / 3600.0, 0.0);
                            // Drops the pause when the remaining span cannot hold it, so
                            // productive time never goes negative here.
                            if (OverAll < m_Pause)
                            {
                                m_Pause = 0;
                            }

                            {
                                m_Produktiv = OverAll - m_Pause;
                                CRunden.RundeAufNachkommastellen(ref m_Produktiv, 2);
                            }
                        }
                    }                    
                }                
                // Start, pause and produktiv may have changed, so the parent view is refreshed
                // before change notification.
                m_Parent.ShowData();
                OnChanged();                
            };
            m_Parent.ShowDialog(DatePicker);
        }

        /// <summary>
        /// Keeps the current end time fixed and rebalances. Example: end 16:00, pause 0.5 and a new
        /// start of 09:00 give a span of 7 and produktiv 6.5. A start after the current end is
        /// rejected without any change.
        /// </summary>
        private void OnClickedStartZeit()
        {
            ObbeNex.Base.CDialogTimePicker TimePicker = new ObbeNex.Base.CDialogTimePicker(m_Parent, m_StartZeit, "Startzeit wählen");
            TimePicker.OnSelEndOKTime += (e, Time) =>
            {
                if (Time.Compare(GetEndeZeit()) > 0)
                {
                     m_Parent.DisplayAlert("Achtung", "Startzeit muss kleiner als Endezeit sein.", "OK");
                    return;
                }
                // Captured before m_StartZeit changes, because GetEndeZeit derives the end from
                // the start.
                T_Zeit EndeZeit = new T_Zeit(GetEndeZeit());

                m_StartZeit.CopyFrom(Time);
                double OverAll = EndeZeit.Sub(m_StartZeit).GetTotalSeconds() / 3600.0;
                // Example: the span shrinks to 0.25 while pause is 0.5, so the pause becomes 0 and
                // produktiv 0.25.
                if (OverAll < m_Pause)
                {
                    m_Pause = 0.0;

                }

                m_Produktiv = OverAll - m_Pause;
                CRunden.RundeAufNachkommastellen(ref m_Produktiv, 2);

                OnChanged();
                
            };
            m_Parent.ShowDialog(TimePicker);
        }






       


        /// <summary>
        /// Keeps the total span fixed: productive is capped at the span, and the pause takes the
        /// rest. Example: span 8.5 and input 8 give pause 0.5; input 9 gives produktiv 8.5 and
        /// pause 0.
        /// </summary>
        private void OnClickedProduktiv()
        {
            ObbeNex.Base.CDialogTimespanPicker SpanPicker = new ObbeNex.Base.CDialogTimespanPicker(m_Parent, new T_ZeitSpanne(m_Produktiv), "produktiv");
            SpanPicker.OnSelEndOKTime += (e, ZeitSpan) =>
            {



                double OverAll = GetEndeZeit().Sub(m_StartZeit).GetTotalSeconds() / 3600.0;

                m_Produktiv = Math.Min(OverAll, (ZeitSpan.GetTotalSeconds() / 3600.0));
                CRunden.RundeAufNachkommastellen(ref m_Produktiv, 2);

                m_Pause = Math.Max(OverAll - m_Produktiv, 0.0);
                CRunden.RundeAufNachkommastellen(ref m_Pause, 2);

                OnChanged();
               
            };
            m_Parent.ShowDialog(SpanPicker);
        }

        /// <summary>
        /// Sets the value directly with no rebalancing; an excess over productive time is caught
        /// only by CheckData.
        /// </summary>
        private void OnClickedRegie()
        {
            ObbeNex.Base.CDialogTimespanPicker SpanPicker = new ObbeNex.Base.CDialogTimespanPicker(m_Parent, new T_ZeitSpanne(m_DavonRegie), "davon Regie");
            SpanPicker.OnSelEndOKTime += (e, ZeitSpan) =>
            {
                m_DavonRegie = (ZeitSpan.GetTotalSeconds() / 3600.0);
                CRunden.RundeAufNachkommastellen(ref m_DavonRegie, 2);
                OnChanged();
            };
            m_Parent.ShowDialog(SpanPicker);
        }

        private void OnClickedUeberstunden12()
        {
            ObbeNex.Base.CDialogTimespanPicker SpanPicker = new ObbeNex.Base.CDialogTimespanPicker(m_Parent, new T_ZeitSpanne(m_Ueberstunden12), "davon ÜbStd 12.5 %");
            SpanPicker.OnSelEndOKTime += (e, ZeitSpan) =>
            {
                m_Ueberstunden12 = (ZeitSpan.GetTotalSeconds() / 3600.0);
                CRunden.RundeAufNachkommastellen(ref m_Ueberstunden12, 2);
                OnChanged();
            };
            m_Parent.ShowDialog(SpanPicker);
        }
        private void OnClickedUeberstunden25()
        {
            ObbeNex.Base.CDialogTimespanPicker SpanPicker = new ObbeNex.Base.CDialogTimespanPicker(m_Parent, new T_ZeitSpanne(m_Ueberstunden25), "davon ÜbStd 25 %");
            SpanPicker.OnSelEndOKTime += (e, ZeitSpan) =>
            {
                m_Ueberstunden25 = (ZeitSpan.GetTotalSeconds() / 3600.0);
                CRunden.RundeAufNachkommastellen(ref m_Ueberstunden25, 2);
                OnChanged();
            };
            m_Parent.ShowDialog(SpanPicker);
        }

        /// <summary>
        /// Keeps the span, not the end time: productive becomes span minus the new pause, floored
        /// at 0. Example: span 8 and pause 9 give produktiv 0, so the derived end moves to start
        /// plus 9 hours.
        /// </summary>
        private void OnClickedPause()
        {
            ObbeNex.Base.CDialogTimespanPicker SpanPicker = new ObbeNex.Base.CDialogTimespanPicker(m_Parent, new T_ZeitSpanne(m_Pause), "Pausenzeit wählen");
            SpanPicker.OnSelEndOKTime += (e, ZeitSpan) =>
            {
                double OverAll = GetEndeZeit().Sub(m_StartZeit).GetTotalSeconds() / 3600.0;
                
                m_Pause = (ZeitSpan.GetTotalSeconds() / 3600.0);
                CRunden.RundeAufNachkommastellen(ref m_Pause, 2);

                m_Produktiv = Math.Max(OverAll - m_Pause, 0.0);
                CRunden.RundeAufNachkommastellen(ref m_Produktiv, 2);

                OnChanged();                
            };
            m_Parent.ShowDialog(SpanPicker);
        }

        /// <summary>
        /// Keeps the start fixed. Productive becomes the new span minus the pause, and the pause is
        /// dropped when the span is shorter. An end before the start is rejected without change.
        /// </summary>
        private void OnClickedEndeZeit()
        {
            ObbeNex.Base.CDialogTimePicker TimePicker = new ObbeNex.Base.CDialogTimePicker(m_Parent, GetEndeZeit(), "Endezeit wählen");
            TimePicker.OnSelEndOKTime += (e, Time) =>
            {
                if (Time.Compare(m_StartZeit) < 0)
                {
                     m_Parent.DisplayAlert("Achtung", "Endezeit muss größer als Startzeit sein.", "OK");
                    return;
                }

                double OverAll = Time.Sub(m_StartZeit).GetTotalSeconds() / 3600.0;
                
                if (OverAll < m_Pause)
                {
                    m_Pause = 0.0;
                }
                m_Produktiv = OverAll - m_Pause;
                CRunden.RundeAufNachkommastellen(ref m_Produktiv, 2);


                OnChanged();                
            };
            m_Parent.ShowDialog(TimePicker);
        }

        /// <summary>
        /// Lets the shared free-input routine write to either m_FreierWert1 or m_FreierWert2.
        /// </summary>
        private delegate void T_SetValue(double NewValue);
        private void OnNewValueFreieEingabe(double NewValue, T_SetValue SetValue)
        {
            // Rounded to two decimals before storing, like every other duration here.
            CRunden.RundeAufNachkommastellen(ref NewValue, 2);
            SetValue(NewValue);            
            OnChanged();
        }
        static private bool IstFreieEingabeStunden(string Einheit)
        {
            return Einheit.CompareTo("h") == 0;
        }
        /// <summary>
        /// Unit "h" opens a time-span picker and converts seconds to hours. Any other unit opens a
        /// numeric input prefilled with the current value, or left empty when that value is under
        /// 0.001 in absolute terms.
        /// </summary>
        private void OnClickedFreieEingabe(string Text, string Einheit, double CurValue, T_SetValue SetValue)
        {
            if (IstFreieEingabeStunden(Einheit))
            {
                ObbeNex.Base.CDialogTimespanPicker SpanPicker = new ObbeNex.Base.CDialogTimespanPicker(m_Parent, new T_ZeitSpanne(CurValue), Text);
                SpanPicker.OnSelEndOKTime += (e, ZeitSpan) =>
                {
                    OnNewValueFreieEingabe(ZeitSpan.GetTotalSeconds() / 3600.0, SetValue);
                };
                m_Parent.ShowDialog(SpanPicker);
                return;
            }
            


            string Data = Math.Abs(CurValue) < 0.001 ? "" : CCommon.FormatLocale_OhneNullenAmEnde(CurValue, 2, false);
            ObbeNex.Base.CDialogDoubleInputDirect InputPicker = new ObbeNex.Base.CDialogDoubleInputDirect(Text, Data, Einheit, "Wert eingeben", false);

            InputPicker.OnNewValue += (e, Value) =>
            {
                OnNewValueFreieEingabe(Value, SetValue);
            };
            m_Parent.ShowDialog(InputPicker);

        }

        private void OnClickedFreieEingabe1()
        {
            
            ZeitmgmtBase.Base.CStammdatenZeitmgmtXml AktStammdaten = ZeitmgmtBase.DocView.CStammdatenZeitDoc.m_Cache.m_StammdatenZeitmgmtXml;

            OnClickedFreieEingabe(AktStammdaten.m_XmlFreieEingabe1Text.Value, AktStammdaten.m_XmlFreieEingabe1Einheit.Value, m_FreierWert1,
                (v) =>
                {
                    m_FreierWert1 = v;
                }
                );
        }
        private void OnClickedFreieEingabe2()
        {
            ZeitmgmtBase.Base.CStammdatenZeitmgmtXml AktStammdaten = ZeitmgmtBase.DocView.CStammdatenZeitDoc.m_Cache.m_StammdatenZeitmgmtXml;

            OnClickedFreieEingabe(AktStammdaten.m_XmlFreieEingabe2Text.Value, AktStammdaten.m_XmlFreieEingabe2Einheit.Value, m_FreierWert2,
                (v) =>
                {
                    m_FreierWert2 = v;
                }
                );
        }

        private void OnClickedAusloese()
        {
            List<string> SelectionList = new List<string>();
            // Offers exactly the indices 0 to 2; the chosen position is stored as m_AusloeseIndex.
            for (int Index = 0; Index < 3; ++Index)
            {
                SelectionList.Add(ZeitmgmtBase.XMLElement.XmlElementZeitItemBase.GetAusloeseText(Index));
            }
            ObbeNex.Base.CDialogStringPicker Dlg = new ObbeNex.Base.CDialogStringPicker(SelectionList, "Auslöse", m_AusloeseIndex);

            Dlg.OnSelItem += (e, SelItem) =>
            {
                m_AusloeseIndex = SelItem;
                OnChanged();
                m_Parent.ShowData();

            };

            m_Parent.ShowDialog(Dlg);
        }

        #endregion




        public override void AddTabContent(Xamarin.Forms.StackLayout m_Main)
        {

            // When the master data file did not open, a red warning is placed above the normal tab
            // content, and the tab is still built.
            if (!CSuccessResult.Success(ZeitmgmtBase.Base.CSeriennummernHelper.Current._StammdatenZeitFileHelper.ResultOpen))
            {
                Label WarnLabel = CCommon.CreateTextLabel("ACTHUNG:\nStammdaten für Zeiteingaben nicht vorhanden.\nBitte zuerst im Hauptmenü \"Aktualisieren\".");
                WarnLabel.TextColor = CColors.m_GetRedColor;
                m_Main.Children.Add(WarnLabel);
            }

            base.AddTabContent(m_Main);
            
        }





        public override void OnFirstEnterPage()
        {
            base.OnFirstEnterPage();


        }
    }
}
