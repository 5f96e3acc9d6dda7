using ObbeNex.AlmeNo;

namespace ObbeNex.Base
{
    /// <summary>
    /// Callbacks of a photo-documentation list cell (picture, text, sound and option button).
    /// </summary>
    public interface IFotoDokuClicked
    {
        void OnImageClicked(XmlElement_ReSyncVonPC_FotoDoku_SingleItem Item);
        void OnTextClicked(XmlElement_ReSyncVonPC_FotoDoku_SingleItem Item);
        void OnSoundClicked(XmlElement_ReSyncVonPC_FotoDoku_SingleItem Item);
        bool HasOptions();
        void OnItemOption(XmlElement_ReSyncVonPC_FotoDoku_SingleItem Item);
        ObbeNex.Pages.PageBaseWithProgress GetMainParent();
    }
}
