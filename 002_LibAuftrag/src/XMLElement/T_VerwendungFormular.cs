/*
 * Lists when a form is used: at the first work documentation, at every one, or on demand.
 */
using PelbeRen.ZeitmgmtBase.XMLElement;

namespace LibAuftrag.XMLElement
{
	enum T_VerwendungFormular
	{
		VerwendungFormular_BeiErsterArbeitsDoku,
		VerwendungFormular_BeiJederArbeitsDoku,
		VerwendungFormular_BeiBedarf,
	}
}
