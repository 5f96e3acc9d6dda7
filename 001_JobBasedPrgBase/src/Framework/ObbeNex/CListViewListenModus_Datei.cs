/*
 * Three list modes act on the tapped file item, each bound to the PageDateiListeBase it was built
 * with. Rename and remove change the file and then reload the page's list, so the list shows the
 * new state; info changes nothing and leaves the list as it is.
 */
using ObbeNex.Pages;

namespace ObbeNex.Base
{
    /// <summary>A tap asks for a new file name and renames the file.</summary>
    public class CListViewListenModus_Rename : CListViewListenModus
    {
        readonly PageDateiListeBase m_Page;

        public CListViewListenModus_Rename(PageDateiListeBase _Page) : base("Umbenennen")
        {
            m_Page = _Page;
        }

        public override async void Execute(CListViewItemFile Item)
        {
            string NewName = await m_Page.DisplayPromptAsync("Umbenennen", Item.m_Name, "OK", "Abbrechen", initialValue: Item.m_IFile?.Name);
            // A blank entry, or the null the prompt returns on cancel, leaves the file unchanged
            // and skips the reload.
            if (string.IsNullOrWhiteSpace(NewName))
                return;
            // Surrounding spaces are dropped, so " plan.xml " becomes "plan.xml".
            Item.Rename(NewName.Trim());
            await m_Page.ReloadList();
        }
    }

    /// <summary>A tap deletes the file after the user confirmed it.</summary>
    public class CListViewListenModus_Remove : CListViewListenModus
    {
        readonly PageDateiListeBase m_Page;

        public CListViewListenModus_Remove(PageDateiListeBase _Page) : base("Löschen")
        {
            m_Page = _Page;
        }

        public override async void Execute(CListViewItemFile Item)
        {
            if (!await m_Page.DisplayAlert("Löschen", Item.m_Name + " wirklich löschen?", "Ja", "Nein"))
                return;
            // The user has already confirmed the deletion in the alert above.
            Item.DeleteOhneAbfrage();
            await m_Page.ReloadList();
        }
    }

    /// <summary>A tap shows the file's information text.</summary>
    public class CListViewListenModus_FileInfo : CListViewListenModus
    {
        readonly PageDateiListeBase m_Page;

        public CListViewListenModus_FileInfo(PageDateiListeBase _Page) : base("Info")
        {
            m_Page = _Page;
        }

        public override void Execute(CListViewItemFile Item)
        {
            // The alert is not awaited, so Execute returns while the text is still shown.
            m_Page.DisplayAlert(Item.m_Name, Item.GetFileInfoAsText(), "OK");
        }
    }
}
