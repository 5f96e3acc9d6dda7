// Stand-in for Mono.Android's notifications (Android.App.Notification with its action buttons, NotificationManager)
// and AndroidX's NotificationCompat.Builder. There is no status bar: the manager keeps the notifications shown, by id (a new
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
        /// <summary>The buttons under the notification.</summary>
        public Action[] Actions { get; internal set; } = new Action[0];

        public override string ToString() => Title + ": " + Text;

        public class Action
        {
            public Action(int icon, string title, PendingIntent intent) { Title = title; ActionIntent = intent; }
            public string Title { get; }
            public PendingIntent ActionIntent { get; }
        }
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

        public void Cancel(int id)
        {
            lock (m_Shown)
                m_Shown.Remove(id);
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
            readonly List<Notification.Action> m_Actions = new List<Notification.Action>();

            public Builder(Context context, string channelId) { }

            public Builder SetContentTitle(string title) { m_Title = title; return this; }
            public Builder SetContentText(string text) { m_Text = text; return this; }
            public Builder SetSmallIcon(int icon) { m_SmallIcon = icon; return this; }
            public Builder AddAction(int icon, string title, PendingIntent intent) { m_Actions.Add(new Notification.Action(icon, title, intent)); return this; }
            public Notification Build() => new Notification(m_Title, m_Text, m_SmallIcon) { Actions = m_Actions.ToArray() };
        }
    }
}
