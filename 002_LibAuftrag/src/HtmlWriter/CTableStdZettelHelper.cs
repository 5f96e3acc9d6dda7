/*
 * Groups nine boolean flags held in internal fields that other code in the assembly reads and sets
 * directly; the class has no methods, and every flag starts false until assigned.
 */
namespace LibAuftrag.HtmlWriter
{
    // ******************************************************
    internal class CTableStdZettelHelper
    // ******************************************************
    {
        internal bool m_bBrauchePause;

        internal bool m_bBraucheRegie;

        internal bool m_bBraucheFreieEingabe1;
        internal bool m_bBraucheFreieEingabe2;
        internal bool m_bBraucheUeberstunden25;
        internal bool m_bBraucheUeberstunden12;

        internal bool m_bBraucheLeistung;
        internal bool m_bBraucheAusloese;
        internal bool m_bBraucheStundenart;
    }
}
