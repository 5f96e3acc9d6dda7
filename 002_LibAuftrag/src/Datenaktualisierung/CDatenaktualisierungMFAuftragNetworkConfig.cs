/*
 * Keeps the per-area network settings of the order app as one lazily created instance. The first
 * read of Current runs the factory, which calls the constructor to register seven properties and
 * then calls LoadNow. The update steps read their own field from Current in GetNetwork.
 */
using ObbeNex.AcrIOReplacement;
using ObbeNex.XMLHelper;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using WebServerBase.Datenaktualisierung;

namespace LibAuftrag.Datenaktualisierung
{
	//####################################################
	//####################################################
	//35783: 27.10.2023 alternativer Function-URL
	public class CDatenaktualisierungMFAuftragNetworkConfig : JobBasedPrgBase.Datenaktualisierung.CDatenaktualisierungJobBasedPrgNetworkConfig
	{
		//************************************************
		public CDatenaktualisierungNetworkProperty m_BaustellenListe;
		/// <summary>
		/// The picture, PDF and form download steps share this setting.
		/// CDatenaktualisierungAuftrag_DateiContent_Picture uses it.
		/// </summary>
		public CDatenaktualisierungNetworkProperty m_Pictures_PDF_Formulare;
		/// <summary>
		/// Read by the material file-list step.
		/// </summary>
		public CDatenaktualisierungNetworkProperty m_Material;
		/// <summary>
		/// Read by the holiday step.
		/// </summary>
		public CDatenaktualisierungNetworkProperty m_Feiertage;
		/// <summary>
		/// Read by the site planner file-list step.
		/// </summary>
		public CDatenaktualisierungNetworkProperty m_BstPlaner;
		/// <summary>
		/// Read by the absence file-list step.
		/// </summary>
		public CDatenaktualisierungNetworkProperty m_Abwesenheiten;
		/// <summary>
		/// Read by the machine step.
		/// </summary>
		public CDatenaktualisierungNetworkProperty m_Maschinen;
		//************************************************
		public static CDatenaktualisierungMFAuftragNetworkConfig Current { get{return _Current.Value;} }
		//************************************************
		private static System.Lazy<CDatenaktualisierungMFAuftragNetworkConfig> _Current=new System.Lazy<CDatenaktualisierungMFAuftragNetworkConfig>(()=>
		{
			// The factory builds the instance and loads it. Lazy<T> with its default mode runs
			// this once, even when the first reads come from several threads.
			var n=new CDatenaktualisierungMFAuftragNetworkConfig();
			//----------------------------------------
			n.LoadNow();
			//----------------------------------------
			return n;
			//----------------------------------------
		});
		//************************************************
		protected CDatenaktualisierungMFAuftragNetworkConfig()
		{			
			// Each property is registered with a group, a display name, a short key, the
			// NotBackground type and a permission callback that always returns true. Registration
			// happens in the constructor, so LoadNow sees all seven properties.
			m_Material=AddNetworkProperty
			(
				"Stammdaten",
				"Material",
				"MAT",
				T_DatenaktualisierungNetworkTyp.NotBackground,
				()=>true		//AllesErlaubt
			);		
			//------------------------------------------------
			m_Pictures_PDF_Formulare=AddNetworkProperty
			(
				"Stammdaten",
				"Bilder/PDF/Formulare",
				"PICT",
				T_DatenaktualisierungNetworkTyp.NotBackground,
				()=>true		//AllesErlaubt
			);	
			//------------------------------------------------
			m_BaustellenListe=AddNetworkProperty
			(
				"Sonstiges",
				"Baustellenliste",
				"BSTL",
				T_DatenaktualisierungNetworkTyp.NotBackground,
				()=>true		//AllesErlaubt
			);		
			//------------------------------------------------
			m_Feiertage=AddNetworkProperty
			(
				"Sonstiges",
				"Feiertage",
				"URL",
				T_DatenaktualisierungNetworkTyp.NotBackground,
				()=>true		//AllesErlaubt
			);		
			//------------------------------------------------
			m_BstPlaner=AddNetworkProperty
			(
				"Sonstiges",
				"Baustellenplaner",
				"BSTP",
				T_DatenaktualisierungNetworkTyp.NotBackground,
				()=>true		//AllesErlaubt
			);					
			//------------------------------------------------
			m_Abwesenheiten=AddNetworkProperty
			(
				"Sonstiges",
				"Abwesenheiten",
				"AL",
				T_DatenaktualisierungNetworkTyp.NotBackground,
				()=>true		//AllesErlaubt
			);							
			//------------------------------------------------
			m_Maschinen=AddNetworkProperty
			(
				"Sonstiges",
				"Maschinen",
				"MASCHL",
				T_DatenaktualisierungNetworkTyp.NotBackground,
				()=>true		//AllesErlaubt
			);		
		}//protected CDatenaktualisierungMFAuftragNetworkConfig
		//************************************************
	}//public class CDatenaktualisierungMFAuftragNetworkConfig
}//namespace LibAuftrag.Datenaktualisierung
