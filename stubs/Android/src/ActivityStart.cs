// Stand-in for Android's activity start (Context.StartActivity): the device hands an intent to the app that takes
// it; here that is the other app that reads a file handed to it (ReceivingApp), and no app takes any other intent.
using System;

namespace Android.Content
{
    public class ActivityNotFoundException : Exception
    {
        public ActivityNotFoundException(string message) : base(message) { }
    }

    public partial class Context
    {
        public void StartActivity(Intent intent)
        {
            if (ReceivingApp.Take(this, intent))
                return;
            throw new ActivityNotFoundException("No activity found to handle " + intent.Action);
        }
    }
}
