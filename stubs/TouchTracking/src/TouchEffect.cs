// Stand-in for the TouchTracking effect (Xamarin sample: TouchEffect plus per-platform effects).
// There is no touch screen here: the host hands a touch to an element with TouchEffect.SendTouch.
using System.Linq;
using Xamarin.Forms;

namespace TouchTracking
{
    public enum TouchActionType { Entered, Pressed, Moved, Released, Exited, Cancelled }

    public delegate void TouchActionEventHandler(object sender, TouchActionEventArgs args);

    public class TouchActionEventArgs : System.EventArgs
    {
        public TouchActionEventArgs(long id, TouchActionType type, Point location, bool isInContact)
        {
            Id = id; Type = type; Location = location; IsInContact = isInContact;
        }

        public long Id { get; private set; }
        public TouchActionType Type { get; private set; }
        public Point Location { get; private set; }
        public bool IsInContact { get; private set; }
    }

    public class TouchEffect : RoutingEffect
    {
        public event TouchActionEventHandler TouchAction;

        public TouchEffect() : base("XamarinDocs.TouchEffect") { }

        public bool Capture { set; get; }

        public virtual void OnTouchAction(Element element, TouchActionEventArgs args)
        {
            TouchAction?.Invoke(element, args);
        }

        /// <summary>Host hook: a finger touches the element at a point in its own coordinates.
        /// Every TouchEffect attached to the element gets it; returns false if none is attached.</summary>
        public static bool SendTouch(Element element, long id, TouchActionType type, Point location, bool isInContact)
        {
            var effects = element.Effects.OfType<TouchEffect>().ToList();
            foreach (var effect in effects)
                effect.OnTouchAction(element, new TouchActionEventArgs(id, type, location, isInContact));
            return effects.Count > 0;
        }
    }
}
