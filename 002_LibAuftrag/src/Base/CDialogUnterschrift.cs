/*
 * Signature dialog. It hosts a CSignaturView and hands the new signature to a caller-supplied
 * async callback when OK is pressed. The touch handling is attached in OnShow and detached in
 * OnClose.
 */
using System;
using System.Threading.Tasks;
using ObbeNex.Base;
using Xamarin.Forms;

namespace LibAuftrag.Base
{
    class CDialogUnterschrift : CDialogBaseCtrl
    {
        /// <summary>
        /// Callback receiving the drawn signature; its result decides whether OK succeeds.
        /// </summary>
        public delegate Task<CSuccessResult> T_OnNewSignatur(CXmlElementDrawingObjectPathList m_Signatur);
        protected T_OnNewSignatur m_OnNewSignatur;
        private CSignaturView m_SignaturView;
        public CDialogUnterschrift(CXmlElementDrawingObjectPathList _Signatur, T_OnNewSignatur _OnNewSignatur) : base("Unterschrift", false)
        {
            m_OnNewSignatur = _OnNewSignatur;

            m_SignaturView = new CSignaturView();

            GetMainContent().Children.Add(m_SignaturView);          
        }
        /// <summary>
        /// A result that is not a success is returned unchanged, so the dialog does not close with
        /// OK. With no callback, OK always succeeds.
        /// </summary>
        public async override Task<CSuccessResult> CanCloseDialogWithOK()
        {
            if (m_OnNewSignatur != null)
            {
                CSuccessResult SucRes = await m_OnNewSignatur(m_SignaturView.m_NeueUnterschrift);
                if (CSuccessResult.Success(SucRes) == false)
                    return SucRes;
            }

            return CSuccessResult.OK();
        }

        public override void OnClose()
        {
            // Detaches the touch handling that OnShow added.
            m_SignaturView.RemoveTouchEffekt();
        }

        public override void OnShow()
        {
            m_SignaturView.AddTouchEffekt();
        }

    }
}
