// Stand-in for Mono.Android's notifications (Android.App.Notification, NotificationManager) and AndroidX's
// NotificationCompat.Builder. There is no status bar: the manager keeps the notifications shown, by id (a new
// one with the same id replaces the old), where a test or the host reads them (Shown).
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;

namespace Android.App
{
    public class Notification
    {
        internal Notification(string title, string text, int smallIcon)
        {
            Title = title;
            Text = text;
            SmallIcon = smallIcon;
        }

        public string Title { get; }
        public string Text { get; }
        public int SmallIcon { get; }

        public override string ToString() => Title + ": " + Text;
    }

    public class NotificationManager
    {
        internal static readonly NotificationManager Instance = new NotificationManager();
        static readonly SortedDictionary<int, Notification> m_Shown = new SortedDictionary<int, Notification>();

        NotificationManager() { }

        public void Notify(int id, Notification notification)
        {
            lock (m_Shown)
                m_Shown[id] = notification;
        }

        /// <summary>The notifications on show, by id.</summary>
        public static List<Notification> Shown
        {
            get { lock (m_Shown) return m_Shown.Values.ToList(); }
        }
    }
}

namespace AndroidX.Core.App
{
    public static class NotificationCompat
    {
        public class Builder
        {
            string m_Title, m_Text;
            int m_SmallIcon;

            public Builder(Context context, string channelId) { }

            public Builder SetContentTitle(string title) { m_Title = title; return this; }
            public Builder SetContentText(string text) { m_Text = text; return this; }
            public Builder SetSmallIcon(int icon) { m_SmallIcon = icon; return this; }
            public Notification Build() => new Notification(m_Title, m_Text, m_SmallIcon);
        }
    }
}
