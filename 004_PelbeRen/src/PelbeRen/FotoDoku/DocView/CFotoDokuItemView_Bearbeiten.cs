/*
 * A concrete subclass with no members of its own; all behaviour comes from
 * CFotoDokuItemView_BearbeitenBase.
 */
using PelbeRen.FotoDoku.XmlElement;
using Xamarin.Forms;

namespace PelbeRen.FotoDoku.DocView
{
    class CFotoDokuItemView_Bearbeiten : CFotoDokuItemView_BearbeitenBase
    {
        /// <summary>
        /// Passes both arguments unchanged to the base constructor.
        /// </summary>
        public CFotoDokuItemView_Bearbeiten(CFotoDokuMainView _FotoDokuView, XmlElement_FotoDokuItem _Item) : base(_FotoDokuView, _Item)
        {
        }

    }// class CFotoDokuItemView_Bearbeiten : CFotoDokuItemView_BearbeitenBase
}
