using System;

namespace ObbeNex.Base
{
    public enum T_BackgroundForegroundDesignMode
    {
        WieOS = 0,
        ImmerHell = 1,
        ImmerDunkel = 2
    }

    /// <summary>
    /// Program-wide display settings: the light/dark design mode and the display scale in percent
    /// that every default size is multiplied with.
    /// </summary>
    public class CProgrammKonfigurationBase
    {
        public static T_BackgroundForegroundDesignMode m_BackgroundForegroundDesignMode = T_BackgroundForegroundDesignMode.WieOS;
        public static int m_AnzeigeGroesseProzent = 100;

        /// <summary>
        /// For example 20 at 150 % gives 30; the result is at least 1.
        /// </summary>
        public static int GetAnzeigeGroesse(int Groesse)
        {
            return Math.Max(1, (int)Math.Round(Groesse * m_AnzeigeGroesseProzent / 100.0));
        }
    }
}
