/*
 * Provides the image sources used by the order module's pages, each looked up by a fixed image
 * file name through one shared instance. Every static property forwards its file name to
 * GetImageSource on Current. Nothing is cached here, so each read of a property makes a fresh
 * lookup. Current is built with the resource prefix for this library. Its m_ResolvingType is set
 * to this class, so the lookups go through this type rather than through the base class.
 */
using ObbeNex.ValueConverter;
using ObbeNex.Pages;
using Xamarin.Forms;
using PelbeRen.Pages;

namespace LibAuftrag.Base
{
    class CAuftragImageSourceFromName : BaseGetImageSourceFromName
    {
        /// <summary>
        /// The new modifier means reading a property through this class reaches this definition,
        /// not any member of the same name that the base class may declare.
        /// </summary>
        new public static ImageSource m_ImgSrc_MaterialNeu
        {
            get { return Current.GetImageSource("material_neu.png"); }
        }
        new public static ImageSource m_ImgSrc_MaschineNeu
        {
            get { return Current.GetImageSource("maschine_neu.png"); }
        }
        new public static ImageSource m_ImgSrc_ZeitNeu
        {
            get { return Current.GetImageSource("zeit_neu.png"); }
        }
        new public static ImageSource m_ImgSrc_MengeEingabe
        {
            get { return Current.GetImageSource("menge_eingabe.png"); }
        }
        new public static ImageSource m_ImgSrc_Erledigt
        {
            get { return Current.GetImageSource("erledigt.png"); }
        }
        /// <summary>
        /// The _Blue and _Weiss suffixes belong to the file names themselves; the lookup matches
        /// the exact string, including case.
        /// </summary>
        new public static ImageSource m_ImgSrc_Btb_AlteOeffnen_Blue
        {
            get { return Current.GetImageSource("AlteArbeitsdokus_blue.png"); }
        }
        new public static ImageSource m_ImgSrc_Btb_Personal_Blue
        {
            get { return Current.GetImageSource("zeigePersonal_blue.png"); }
        }
        new public static ImageSource m_ImgSrc_Ansprechpartner_Blue
        {
            get { return Current.GetImageSource("anprechpartner_blue.png"); }
        }
        new public static ImageSource m_ImgSrc_ArbeitsDoku_Blue
        {
            get { return Current.GetImageSource("arbeitsdoku_blue.png"); }
        }
        new public static ImageSource m_ImgSrc_AuszufuehrendeArbeiten_Blue
        {
            // This file name contains a non-ASCII character, and the image must be stored under
            // exactly this spelling for the lookup to match.
            get { return Current.GetImageSource("auszuführendeArbeiten_blue.png"); }
        }
        new public static ImageSource m_ImgSrc_BaustellenAdresse_Blue
        {
            get { return Current.GetImageSource("baustellenAdresse_blue.png"); }
        }
        new public static ImageSource m_ImgSrc_Bilder_Blue
        {
            get { return Current.GetImageSource("bilder_blue.png"); }
        }
        new public static ImageSource m_ImgSrc_FotoDoku_Blue
        {
            get { return Current.GetImageSource("fotoDoku_blue.png"); }
        }
        new public static ImageSource m_ImgSrc_FotoDoku_Weiss
        {
            get { return Current.GetImageSource("fotoDoku_weiss.png"); }
        }
        new public static ImageSource m_ImgSrc_Wetter_Blue
        {
            get { return Current.GetImageSource("wetter_blue.png"); }
        }
        new public static ImageSource m_ImgSrc_Wetter_Weiss
        {
            get { return Current.GetImageSource("wetter_weiss.png"); }
        }
        new public static ImageSource m_ImgSrc_Fremdleisterbedarf_Blue
        {
            get { return Current.GetImageSource("fremdleisterbedarf_blue.png"); }
        }
        new public static ImageSource m_ImgSrc_Maschinenbedarf_Blue
        {
            get { return Current.GetImageSource("maschinenbedarf_blue.png"); }
        }
        new public static ImageSource m_ImgSrc_Material_Blue
        {
            get { return Current.GetImageSource("material_blue.png"); }
        }
        new public static ImageSource m_ImgSrc_Maschine_Blue
        {
            get { return Current.GetImageSource("maschine_blue.png"); }
        }
        new public static ImageSource m_ImgSrc_Materialbedarf_Blue
        {
            get { return Current.GetImageSource("materialbedarf_blue.png"); }
        }
        new public static ImageSource m_ImgSrc_Notizen_Blue
        {
            get { return Current.GetImageSource("notizen_blue.png"); }
        }
        new public static ImageSource m_ImgSrc_Pdf_Blue
        {
            get { return Current.GetImageSource("pdf_blue.png"); }
        }
        new public static ImageSource m_ImgSrc_Stundenzettel_Blue
        {
            get { return Current.GetImageSource("stundenzettel_blue.png"); }
        }
        new public static ImageSource m_ImgSrc_Plus_Blue
        {
            // Same as above: the name contains a non-ASCII character and has to match the stored
            // image exactly.
            get { return Current.GetImageSource("hinzufügen_blue.png"); }
        }
        /// <summary>
        /// Shared instance that every property above reads; it is created once, when the class is
        /// first initialised.
        /// </summary>
        public static CAuftragImageSourceFromName Current = new CAuftragImageSourceFromName();

        /// <summary>
        /// The prefix handed to the base class is the namespace-style path under which this
        /// library's images are looked up.
        /// </summary>
        public CAuftragImageSourceFromName() : base("LibAuftrag.Images.")
        {
            // GetType() is recorded so lookups resolve against this class's type; in a further
            // subclass it would record that subclass instead.
            m_ResolvingType = GetType();
        }
    }
}
