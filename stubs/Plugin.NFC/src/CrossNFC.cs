// Stand-in for Plugin.NFC (CrossNFC, ITagInfo, NfcConfiguration, UserDefinedMessages). There is no NFC reader:
// a tag is "held to the device" by the host (FormsHost's `nfc SERIAL`, or a test) calling CrossNFC.SimulateTag,
// which raises OnMessageReceived with that serial number while the app listens.
using System;

namespace Plugin.NFC
{
    public delegate void NdefMessageReceivedEventHandler(ITagInfo tagInfo);

    public interface ITagInfo
    {
        string SerialNumber { get; }
    }

    class TagInfo : ITagInfo
    {
        public string SerialNumber { get; set; }
    }

    public class UserDefinedMessages
    {
        public string NFCSessionInvalidated { get; set; }
        public string NFCSessionInvalidatedButton { get; set; }
        public string NFCWritingNotSupported { get; set; }
        public string NFCDialogAlertMessage { get; set; }
        public string NFCErrorRead { get; set; }
        public string NFCErrorEmptyTag { get; set; }
        public string NFCErrorReadOnlyTag { get; set; }
        public string NFCErrorCapacityTag { get; set; }
        public string NFCErrorMissingTag { get; set; }
        public string NFCErrorMissingTagInfo { get; set; }
        public string NFCErrorNotSupportedTag { get; set; }
        public string NFCErrorNotCompliantTag { get; set; }
        public string NFCErrorWrite { get; set; }
        public string NFCSuccessRead { get; set; }
        public string NFCSuccessWrite { get; set; }
        public string NFCSuccessClear { get; set; }
        public string NFCSessionTimeout { get; set; }
    }

    public class NfcConfiguration
    {
        public UserDefinedMessages Messages { get; set; }
    }

    public class NFCImplementation
    {
        public bool IsAvailable => true;
        public bool IsEnabled => true;
        public bool IsListening { get; private set; }
        public NfcConfiguration Configuration { get; private set; }
        public event NdefMessageReceivedEventHandler OnMessageReceived;
        public event EventHandler OniOSReadingSessionCancelled;

        public void SetConfiguration(NfcConfiguration Configuration) { this.Configuration = Configuration; }
        public void StartListening() { IsListening = true; }
        public void StopListening() { IsListening = false; }

        internal bool Deliver(string SerialNumber)
        {
            var handler = OnMessageReceived;
            if (!IsListening || handler == null)
                return false;
            handler(new TagInfo { SerialNumber = SerialNumber });
            return true;
        }
    }

    public static class CrossNFC
    {
        public static NFCImplementation Current { get; } = new NFCImplementation();

        // The Android head hands its activity and intents to the plugin; the stand-in has no device to attach.
        public static void Init(object Activity) { }
        public static void OnResume() { }
        public static void OnNewIntent(object Intent) { }

        /// <summary>The host holds a tag with this serial number to the reader; false when nobody listens.</summary>
        public static bool SimulateTag(string SerialNumber) => Current.Deliver(SerialNumber);
    }
}
