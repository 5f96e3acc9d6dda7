using System;
using System.Collections.Generic;
using ObbeNex.Base;
using ObbeNex.Pages;
using Xamarin.Forms;

namespace ObbeNex.DocView
{
    /// <summary>
    /// A page that shows the framed blocks of GetFrameContentList one below the other in a scroll
    /// view.
    /// </summary>
    public abstract class CContentView : PageBaseWithProgress
    {
        protected abstract void GetFrameContentList(List<CFrameContent> content);

        protected override void AddContent(bool bIsHoriz, StackLayout Parent)
        {
            var content = new List<CFrameContent>();
            GetFrameContentList(content);
            var Stk = new StackLayout();
            foreach (var Frame in content)
                Stk.Children.Add(Frame.GetMainView());
            Parent.Children.Add(new ScrollView { Content = Stk, VerticalOptions = LayoutOptions.FillAndExpand });
        }
    }

    /// <summary>
    /// One row of an action list: a small title above the text. With an action, a tap on the row
    /// runs it and (unless bTextAlsLink is false) the text is shown as a link.
    /// </summary>
    public class CFrameContent_ActionListItem
    {
        public string m_Title;
        public string m_Text;
        public Action m_Action;
        public bool m_bTextAlsLink;

        public CFrameContent_ActionListItem(string _Title, string _Text, Action _Action = null, bool _bTextAlsLink = true)
        {
            m_Title = _Title;
            m_Text = _Text;
            m_Action = _Action;
            m_bTextAlsLink = _bTextAlsLink;
        }

        public virtual View CreateView()
        {
            var Stk = new StackLayout { Spacing = 0 };
            if (!string.IsNullOrEmpty(m_Title))
            {
                var Lbl = CCommon.CreateLabel(m_Title);
                Lbl.TextColor = Color.Gray;
                Stk.Children.Add(Lbl);
            }
            var Text = CCommon.CreateTextLabel(m_Text ?? "");
            if (m_Action != null && m_bTextAlsLink)
            {
                Text.TextColor = CColors.m_MFBlau;
                Text.TextDecorations = TextDecorations.Underline;
            }
            Stk.Children.Add(Text);
            if (m_Action != null)
                CCommon.AddTapGesture(Stk, m_Action);
            return Stk;
        }
    }

    /// <summary>
    /// A framed block listing action rows; a tap on the title runs the optional title action.
    /// </summary>
    public class CFrameContent_ActionList : CFrameContent
    {
        public List<CFrameContent_ActionListItem> m_Items;
        Action m_TitleAction;

        public CFrameContent_ActionList(PageBaseWithProgress _Parent, IEnumerable<CFrameContent_ActionListItem> _Items, string _FrameTitle = "", Action _TitleAction = null) : base(_Parent, _FrameTitle)
        {
            m_Items = new List<CFrameContent_ActionListItem>(_Items);
            m_TitleAction = _TitleAction;
        }

        public override Label CreateUeberschrift()
        {
            var Lbl = base.CreateUeberschrift();
            if (m_TitleAction != null)
                CCommon.AddTapGesture(Lbl, m_TitleAction);
            return Lbl;
        }

        protected override View CreateContent()
        {
            var Stk = new StackLayout();
            foreach (var Item in m_Items)
                Stk.Children.Add(Item.CreateView());
            return Stk;
        }
    }
}
