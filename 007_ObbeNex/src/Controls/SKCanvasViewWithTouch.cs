using System;
using ObbeNex.Base;
using SkiaSharp.Views.Forms;
using TouchTracking;
using Xamarin.Forms;

namespace ObbeNex.Gestures
{
    /// <summary>
    /// One drag in progress: where it started and where it is now, in canvas pixels.
    /// </summary>
    public class CSkiaTouchInformation
    {
        public Point m_StartLocation;
        public Point m_CurrentLocation;
        public double m_DX { get { return m_CurrentLocation.X - m_StartLocation.X; } }
        public double m_DY { get { return m_CurrentLocation.Y - m_StartLocation.Y; } }
    }

    /// <summary>
    /// A Skia canvas that turns the touch effect's raw events into gestures: a press starts a
    /// selection; moving farther than a few pixels turns it into a move; the release ends either.
    /// Locations are in canvas pixels (TouchEffectSkia converts them).
    /// </summary>
    public class SKCanvasViewWithTouch : SKCanvasView
    {
        protected TouchEffectSkia m_TouchEffect;
        CSkiaTouchInformation m_Info;
        bool m_bMoving;
        long m_TouchId = -1;

        public SKCanvasViewWithTouch()
        {
            m_TouchEffect = new TouchEffectSkia(this);
            m_TouchEffect.TouchAction += OnTouchEffectAction;
            Effects.Add(m_TouchEffect);
        }

        /// <summary>
        /// A move starts when the finger has gone more than 3 density units from the start.
        /// </summary>
        double GetMoveThreshold()
        {
            return 3 * COSDesignHelper.m_Density;
        }

        /// <summary>Touches reach the view again (after RemoveTouchEffekt).</summary>
        public void AddTouchEffekt()
        {
            if (!Effects.Contains(m_TouchEffect))
                Effects.Add(m_TouchEffect);
        }

        /// <summary>Touches no longer reach the view (e.g. while its dialog is closed).</summary>
        public void RemoveTouchEffekt()
        {
            Effects.Remove(m_TouchEffect);
        }

        void OnTouchEffectAction(object sender, TouchActionEventArgs args)
        {
            switch (args.Type)
            {
                case TouchActionType.Pressed:
                    m_TouchId = args.Id;
                    m_bMoving = false;
                    m_Info = new CSkiaTouchInformation { m_StartLocation = args.Location, m_CurrentLocation = args.Location };
                    OnNewTouchAction_Select_Enter(args.Location);
                    break;
                case TouchActionType.Moved:
                    if (m_Info == null || args.Id != m_TouchId) return;
                    m_Info.m_CurrentLocation = args.Location;
                    if (!m_bMoving && Math.Max(Math.Abs(m_Info.m_DX), Math.Abs(m_Info.m_DY)) > GetMoveThreshold())
                    {
                        m_bMoving = true;
                        OnNewTouchAction_Move_Enter(m_Info.m_StartLocation);
                    }
                    if (m_bMoving) OnNewTouchAction_Moved(m_Info);
                    break;
                case TouchActionType.Released:
                    if (m_Info == null || args.Id != m_TouchId) return;
                    m_Info.m_CurrentLocation = args.Location;
                    if (m_bMoving) OnNewTouchAction_Move_Done();
                    else OnNewTouchAction_Select_Done(args.Location);
                    m_Info = null;
                    break;
                case TouchActionType.Cancelled:
                    if (m_Info == null) return;
                    if (m_bMoving) OnNewTouchAction_Move_Cancel();
                    m_Info = null;
                    break;
            }
        }

        protected virtual void OnNewTouchAction_Select_Enter(Point Location) { }
        protected virtual void OnNewTouchAction_Select_Done(Point Location) { }
        protected virtual void OnNewTouchAction_Move_Enter(Point Location) { }
        protected virtual void OnNewTouchAction_Moved(CSkiaTouchInformation Info) { }
        protected virtual void OnNewTouchAction_Move_Done() { }
        protected virtual void OnNewTouchAction_Move_Cancel() { }
    }
}
