namespace LibAuftrag.XMLElement
{
    /// <summary>Date kinds of an order date (values as stored in XmlElementAuftragDate "DIT").</summary>
    enum EAuftragDatumItemTyp
    {
        ZeitraumSingleDay = XmlElementAuftragDate.AuftragDatumItemTyp_Datum,
    }

    /// <summary>Time kinds of an order date (values as stored in XmlElementAuftragDate "ZIT").</summary>
    enum EAuftragZeitraumItemTyp
    {
        /// <summary>One point in time (m_XmlZeitVon).</summary>
        ZeitraumSpezDateTime = XmlElementAuftragDate.AuftragZeitraumItemTyp_Uhrzeit,
        /// <summary>The planner day's times from-to (m_XmlZeitVon-m_XmlZeitBis).</summary>
        ZeitraumAmPlanerTag = XmlElementAuftragDate.AuftragZeitraumItemTyp_Zeitraum,
    }
}
