using Xamarin.Forms;

namespace ObbeNex.Base
{
    /// <summary>The colours that ControlsAndHelpers.cs' part of IxdaTor does not hold.</summary>
    public partial class IxdaTor
    {
        /// <summary>Colour of separator lines between a list and its notes.</summary>
        public static readonly Color m_ObtaTec = m_MFBlau;
    }
}
