/*
 * Holds fixed, distinct integer IDs, one for each named reminder, background-update or
 * widget-update service; the numbering skips 5.
 */
namespace FenveLio.Android;

public static class CJobMain
{
	public const int AktualisierungImHintergrundService_JOB_ID = 1;
	public const int ErinnerungsfunktionUpdateService_JOB_ID = 2;
	public const int ErinnereAnwenderService_JOB_ID = 3;
	public const int TerminWidgetUpdateService_JOB_ID = 4;
	public const int AnruflisteBueroWidgetUpdateService_JOB_ID = 6;
	public const int InterneMailWidgetUpdateService_JOB_ID = 7;
	public const int BstPlanerWidgetUpdateService_JOB_ID = 8;
}
