/*
 * Display modes for absences shown in the appointment planner.
 */
namespace WebServerBase.Zugriffsrechte
{
    public enum T_AbwesenheitsplanerImTerminplaner_Darstellung
    {
        Keine = 0,
        AlleEigene = 1,
        WennImPlanerAnzeigen = 2,
        Alle = 3
    }

} // namespace WebServerBase.Zugriffsrechte
