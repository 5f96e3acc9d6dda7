using System;
using System.IO;
using Android.Content;
using ObbeNex.Base;
using PelbeRen.InterneMail.Base;
using PelbeRen.Termine.Base;
using PlattformSpecific.Android;

namespace PelbeRen.Droid
{
    /// <summary>
    /// The start data an intent to the app carries: the order app's hand-over (CActionMFMobil_Android), content
    /// shared into the app (text, a picture or a file) for a new iMail, or a reminder's switch-off; null for a plain
    /// start.
    /// </summary>
    public static class CStartData
    {
        public const string ACTION_ERINNERUNG_AUS = CActionMFMobil_Android.PAKET + ".ERINNERUNG_AUS";

        public static CStartApplicationWithData Aus(Context _Context, Intent _Intent)
        {
            switch (_Intent?.Action)
            {
                case CActionMFMobil_Android.ACTION:
                    return new CStartData_ErinnerungErstellen(_Intent.GetStringExtra(CActionMFMobil_Android.EXTRA_BEFEHL),
                        _Intent.GetStringExtra(CActionMFMobil_Android.EXTRA_TEXT), _Intent.GetStringExtra(CActionMFMobil_Android.EXTRA_DOKUMENTE));
                case Intent.ActionSend:
                    return new CStartData_NeueInterneMail(GetGeteilteDaten(_Context, _Intent));
                case ACTION_ERINNERUNG_AUS:
                    // The reminder is dealt with: its notification goes.
                    ((Android.App.NotificationManager)_Context.GetSystemService(Context.NotificationService)).Cancel(CTerminErinnerungReceiver.GetNotificationId(_Intent));
                    return new CStartData_ErinnerungAusschalten(new CErinnerungAusschaltenData
                    {
                        m_Datum = _Intent.GetStringExtra("Datum"),
                        m_Zeit = _Intent.GetStringExtra("Zeit"),
                        m_GUID = _Intent.GetStringExtra("GUID"),
                        m_Anlass = _Intent.GetStringExtra("Anlass"),
                        m_Beteiligte = _Intent.GetStringExtra("Beteiligte"),
                    });
            }
            return null;
        }

        /// <summary>The shared text and the shared stream: a picture (image/*) or another file.</summary>
        static CReceivedDataForNewInterneMail GetGeteilteDaten(Context _Context, Intent _Intent)
        {
            var Daten = new CReceivedDataForNewInterneMail { m_Text = _Intent.GetStringExtra(Intent.ExtraText) ?? "" };
            var Uri = _Intent.GetParcelableExtra(Intent.ExtraStream) as Android.Net.Uri;
            if (Uri == null)
                return Daten;
            string Base64;
            using (var Inhalt = new MemoryStream())
            {
                using (Stream s = _Context.ContentResolver.OpenInputStream(Uri))
                    s.CopyTo(Inhalt);
                Base64 = Convert.ToBase64String(Inhalt.ToArray());
            }
            string Name = Path.GetFileName(Uri.Path);
            if (_Intent.Type != null && _Intent.Type.StartsWith("image/"))
                Daten.m_Grafiken.Add(new CReceivedGrafikData(Base64, Path.GetExtension(Name).TrimStart('.')));
            else
                Daten.m_Dateien.Add(new CReceivedFileData(Base64, Name));
            return Daten;
        }
    }
}
