/*
 * Tab header in which each tab is just a name plus an action that runs when the tab is shown, with
 * all layout left to the shared CTabHeaderCtrl base.
 */
using ObbeNex.Base;
using ObbeNex.Pages;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace ObbeNex.Controls
{
    public class CSimpleTabHeaderCtrlItem : CTabHeaderCtrlItem
    {   
        Action m_Action;        

        public CSimpleTabHeaderCtrlItem(string _Name, Action _action)
          : base(_Name, null)
        {
            m_Action = _action;
        }

        /// <summary>
        /// Runs the callback given to the constructor; a null action does nothing.
        /// </summary>
        public override void OnShow()
        {
            m_Action?.Invoke();
        }
    }

    public class CSimpleTabHeaderCtrl : CTabHeaderCtrl
    {
        /// <summary>
        /// The items are converted to the base item type, which the base constructor takes.
        /// </summary>
        public CSimpleTabHeaderCtrl(List<CSimpleTabHeaderCtrlItem> _TabArray, CSimpleTabHeaderCtrlItem _CurTab, PageBaseWithProgress _Parent, 
            T_ShowTabAs _ShowTab = T_ShowTabAs.Text)
        : base(_TabArray.Cast<CTabHeaderCtrlItem>().ToList(), _CurTab, _Parent, _ShowTab)
        {
        }
    }
}
