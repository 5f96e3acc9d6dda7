/*
 * Small dialogs on CDialogBaseCtrl, each wrapping one input control and handing its value out
 * through events when CanCloseDialogWithOK runs, which returns either OK or a failed
 * CSuccessResult with a message. The date and time pickers can instead be placed in a page through
 * GetMainContent and then report changes as they happen; OnShow adds the picker to the dialog only
 * while it has no parent, so a picker already placed elsewhere is not added again. The file also
 * holds a rounding helper and a trace writer that appends under a lock.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ObbeNex.AcrIOReplacement;
using ObbeNex.Pages;
using Xamarin.Forms;

namespace ObbeNex.Base
{
    /// <summary>
    /// Dialog with a date picker; OK hands the date to OnChangedDate. Embedded in a page
    /// (GetMainContent) every change is handed on at once.
    /// </summary>
    public class CDialogDatePicker : CDialogBaseCtrl
    {
        public event EventHandler<T_Datum> OnChangedDate;
        readonly DatePicker m_Picker;
        bool m_bEingebettet;

        public View GetMainContent()
        {
            // Marks embedded use: only then does DateSelected forward each change, so in a dialog
            // the date goes out just once, on OK.
            m_bEingebettet = true;
            return m_Picker;
        }

        public CDialogDatePicker(Page _Parent, T_Datum Datum, string _Title) : base(_Title, false)
        {
            m_Picker = new DatePicker { Format = "dd.MM.yyyy" };
            // A null or invalid date leaves the picker on its own default date.
            if (Datum != null && Datum.IsValid())
                m_Picker.Date = new DateTime(Datum.Jahr, Datum.Monat, Datum.Tag);
            m_Picker.DateSelected += (s, e) => { if (m_bEingebettet) OnChangedDate?.Invoke(this, new T_Datum(e.NewDate)); };
        }

        public override void OnShow()
        {
            base.OnShow();
            if (m_Picker.Parent == null)
                Add(m_Picker);
        }

        public override System.Threading.Tasks.Task<CSuccessResult> CanCloseDialogWithOK()
        {
            // Reports the picker's date even when the user changed nothing.
            OnChangedDate?.Invoke(this, new T_Datum(m_Picker.Date));
            return System.Threading.Tasks.Task.FromResult(CSuccessResult.OK());
        }
    }

    /// <summary>
    /// Dialog with a time picker; OK hands the time to OnSelEndOKTime. Embedded in a page
    /// (GetMainContent) every change goes to OnChangedTime at once.
    /// </summary>
    public class CDialogTimePicker : CDialogBaseCtrl
    {
        public event EventHandler<T_Zeit> OnSelEndOKTime;
        public event EventHandler<T_Zeit> OnChangedTime;
        readonly TimePicker m_Picker;

        public View GetMainContent()
        {
            return m_Picker;
        }

        public CDialogTimePicker(Page _Parent, T_Zeit Zeit, string _Title) : base(_Title, false)
        {
            m_Picker = new TimePicker { Format = "HH:mm" };
            // A null time keeps the picker's default; seconds are never used.
            if (Zeit != null)
                m_Picker.Time = new TimeSpan(Zeit.Stunde, Zeit.Minute, 0);
            m_Picker.PropertyChanged += (s, e) =>
            {
                // PropertyChanged fires for every property, so only Time changes are forwarded;
                // unlike the date picker this is not limited to embedded use. The handler is
                // attached after the initial Time is set, so that value raises no event.
                if (e.PropertyName == TimePicker.TimeProperty.PropertyName)
                    OnChangedTime?.Invoke(this, new T_Zeit(m_Picker.Time.Hours, m_Picker.Time.Minutes, 0));
            };
        }

        public override void OnShow()
        {
            base.OnShow();
            if (m_Picker.Parent == null)
                Add(m_Picker);
        }

        public override System.Threading.Tasks.Task<CSuccessResult> CanCloseDialogWithOK()
        {
            OnSelEndOKTime?.Invoke(this, new T_Zeit(m_Picker.Time.Hours, m_Picker.Time.Minutes, 0));
            return System.Threading.Tasks.Task.FromResult(CSuccessResult.OK());
        }
    }

    /// <summary>Dialog for a duration as hours and minutes; OK hands it to OnSelEndOKTime.</summary>
    public class CDialogTimespanPicker : CDialogBaseCtrl
    {
        public event EventHandler<T_ZeitSpanne> OnSelEndOKTime;
        readonly Entry m_Stunden, m_Minuten;

        public CDialogTimespanPicker(Page _Parent, T_ZeitSpanne Spanne, string _Title) : base(_Title, false)
        {
            // A null span gives 0 h 0 min. For 5430 s: 5430 / 3600 = 1 h, 5430 % 3600 = 1830, 1830
            // / 60 = 30 min; the remaining 30 s are dropped.
            long Sek = Spanne != null ? Spanne.GetTotalSeconds() : 0;
            m_Stunden = new Entry { Text = (Sek / 3600).ToString(), Keyboard = Keyboard.Numeric, WidthRequest = 60 };
            m_Minuten = new Entry { Text = (Sek % 3600 / 60).ToString(), Keyboard = Keyboard.Numeric, WidthRequest = 60 };
            Add(new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children = { m_Stunden, CCommon.CreateLabel("h"), m_Minuten, CCommon.CreateLabel("min") }
            });
        }

        public override System.Threading.Tasks.Task<CSuccessResult> CanCloseDialogWithOK()
        {
            // Hours must be 0 to 999, minutes 0 to 59; minutes are only checked when the hours
            // passed, so the result of the first failing field is returned.
            CSuccessResult Res = CCommon.GetMinMaxValue_Int(m_Stunden.Text, 0, 999, out int h, "Stunden");
            if (CSuccessResult.Success(Res))
                Res = CCommon.GetMinMaxValue_Int(m_Minuten.Text, 0, 59, out int m, "Minuten");
            if (!CSuccessResult.Success(Res))
                return System.Threading.Tasks.Task.FromResult(Res);
            int.TryParse(m_Stunden.Text, out int Std);
            int.TryParse(m_Minuten.Text, out int Min);
            OnSelEndOKTime?.Invoke(this, new T_ZeitSpanne(Std, Min, 0));
            return System.Threading.Tasks.Task.FromResult(CSuccessResult.OK());
        }
    }

    /// <summary>Dialog to pick one text of a list; OK hands the chosen index to OnSelItem.</summary>
    public class CDialogStringPicker : CDialogBaseCtrl
    {
        public event EventHandler<int> OnSelItem;
        readonly Picker m_Picker;

        public CDialogStringPicker(List<string> Liste, string _Title, int SelIndex) : base(_Title, false)
        {
            m_Picker = new Picker { ItemsSource = Liste, SelectedIndex = SelIndex };
            Add(m_Picker);
        }

        public override System.Threading.Tasks.Task<CSuccessResult> CanCloseDialogWithOK()
        {
            // With no entry selected (index -1, e.g. an empty list or SelIndex -1), an error is
            // returned and OnSelItem is not raised.
            if (m_Picker.SelectedIndex < 0)
                return System.Threading.Tasks.Task.FromResult(CSuccessResult.Fehler("Bitte einen Eintrag wählen."));
            OnSelItem?.Invoke(this, m_Picker.SelectedIndex);
            return System.Threading.Tasks.Task.FromResult(CSuccessResult.OK());
        }
    }

    public static class CRunden
    {
        /// <summary>Rounds half away from zero, e.g. 7.125 to 2 places gives 7.13.</summary>
        public static void RundeAufNachkommastellen(ref double Value, int Nachkommastellen)
        {
            // Away from zero also for negatives: -2.5 to 0 places gives -3. Nachkommastellen must
            // be 0 to 15, otherwise Math.Round throws ArgumentOutOfRangeException.
            Value = Math.Round(Value, Nachkommastellen, MidpointRounding.AwayFromZero);
        }
    }

    /// <summary>Appends diagnostic text to AppData/Trace.txt.</summary>
    public class CTraceFile
    {
        public static readonly CTraceFile Current = new CTraceFile();
        readonly object m_Lock = new object();

        public void WriteLine(string Text)
        {
            // All callers share the single Current instance and its lock, so appends from several
            // threads do not interleave.
            lock (m_Lock)
            {
                // Only the path of the returned file is used; AppendAllText creates the file if it
                // does not exist.
                MFFSFile File = MFFSFileSystem.Current.AppData.CreateFile("Trace.txt");
                System.IO.File.AppendAllText(File.FullName, Text + Environment.NewLine);
            }
        }
    }
}
