/*
 * Tabbed view of a CMFDokuDoc with a single tab that lists the document's items. It implements
 * IFotoDokuClicked so the list cells can route taps back here. An image tap opens a page built
 * from the item's base64 image, a sound tap is passed to the item, and text and option taps do
 * nothing. Because HasOptions returns false, the cells get no option button. Closing the page
 * cancels pending image loads before the base close runs.
 */
using ObbeNex.Base;
using ObbeNex.Controls;
using ObbeNex.DocView;
using ObbeNex.AlmeNo;
using ObbeNex.Pages;
using ObbeNex.XMLHelper;
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace ObbeNex.AlmeNo
{
    internal class CMFDokuView : CView_TabBase, IFotoDokuClicked
    {
        internal CMFDokuDoc m_AlmeNoDoc;
        CTabHeaderCtrlItem_AlmeNoItem m_TabAlmeNoItem;

        public CMFDokuView(CMFDokuDoc _Doc) : base(_Doc)
        {
            m_AlmeNoDoc = _Doc;
        }

        public override System.Threading.Tasks.Task OnPageSchliessen()
        {
            CActiveImageWithZoomTasks.CancelImageLoading();
            return base.OnPageSchliessen();
        }

        protected override CTabHeaderCtrlItem AddTabs(List<CTabHeaderCtrlItem> Array)
        {
            m_TabAlmeNoItem = new CTabHeaderCtrlItem_AlmeNoItem(this);
            Array.Add(m_TabAlmeNoItem);
            // The first tab in the array is returned as the initially selected one.
            return Array[0];
        }

        public void OnImageClicked(XmlElement_ReSyncVonPC_FotoDoku_SingleItem Item)
        {
            StartNewPage(new PageGrafikFromBase64(Item.m_ImageBase64), true);
        }

        public void OnTextClicked(XmlElement_ReSyncVonPC_FotoDoku_SingleItem Item)
        {

        }

        public async void OnSoundClicked(XmlElement_ReSyncVonPC_FotoDoku_SingleItem Item)
        {
            Item.OnSoundClicked(this);
        }

        public virtual bool HasOptions()
        {
            return false;
        }

        public void OnItemOption(XmlElement_ReSyncVonPC_FotoDoku_SingleItem xmlElement_ReSyncVonPC_FotoDoku_SingleItem)
        {
        }

        public PageBaseWithProgress GetMainParent()
        {
            // The view itself is the page given to the cell image controls as their parent.
            return this;
        }
    }
}
