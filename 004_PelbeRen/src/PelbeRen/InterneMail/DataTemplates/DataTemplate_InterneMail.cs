/*
 * Builds the list cell for one internal mail: a heading label from the base class above a bordered
 * frame. The frame holds a first text line followed by five status icons, with a second line
 * below. All displayed values, font attributes and alignments come from bindings on the item. The
 * CInterneMailView passed in is used only by the frame margin converter.
 */
using ObbeNex.DataTemplates;
using PelbeRen.InterneMail.Base;
using PelbeRen.InterneMail.DocView;
using ObbeNex.Base;
using ObbeNex.Controls;
using Xamarin.Forms;

namespace PelbeRen.InterneMail.DataTemplates
{
  internal class DataTemplate_InterneMail : DataTemplate_UeberschriftZeitKlassifizierung
  {
    public static DataTemplate Create(CInterneMailView Parent)
    {
      // DataTemplate runs this lambda for each cell it creates, so every cell gets its own views
      // and converter.
      return new DataTemplate(() =>
      {
        Label labelText = MFViewCell.CreateTransparentLabel("");
        // Tail truncation keeps the first line to a single line with the icons beside it, instead
        // of wrapping.
        labelText.LineBreakMode = LineBreakMode.TailTruncation;
        labelText.TextColor = CColors.m_MFBlau;
        labelText.SetBinding(Label.TextProperty, "m_Zeile1Text");
        labelText.SetBinding(Label.FontAttributesProperty, "m_TextFontAttributes");
        // The same m_HorizontalOptions value is bound on the text, the icon row and the second
        // line, so one item property aligns all three.
        labelText.SetBinding(View.HorizontalOptionsProperty, "m_HorizontalOptions");

        StackLayout layAttribut = new StackLayout
        {
          Orientation = StackOrientation.Horizontal,
          Padding = 0,
          Children =
          {
            labelText,
            CreateImage("IconDateianhang"),
            CreateImage("IconGesendetHabeRueck"),
            CreateImage("IconGesendetWarteAufRueck"),
            CreateImage("IconGelesen"),
            CreateImage("IconUngelesen")
          },
        };
        layAttribut.SetBinding(View.HorizontalOptionsProperty, "m_HorizontalOptions");

        Label labelTerminzeit = MFViewCell.CreateTransparentLabel("");
        // Unlike the first line, the second line wraps and may take several lines.
        labelTerminzeit.LineBreakMode = LineBreakMode.WordWrap;
        labelTerminzeit.SetBinding(Label.TextProperty, "m_Zeile2Text");
        labelTerminzeit.SetBinding(Label.FontAttributesProperty, "m_TextFontAttributes");
        labelTerminzeit.SetBinding(View.HorizontalOptionsProperty, "m_HorizontalOptions");

        StackLayout layTerminzeit = new StackLayout
        {
          Orientation = StackOrientation.Vertical,
          Children = { layAttribut, labelTerminzeit },
          VerticalOptions = LayoutOptions.FillAndExpand
        };

        Frame frame = new()
        {
          VerticalOptions = LayoutOptions.FillAndExpand,
          BorderColor = CColors.m_MFBlau,
          BackgroundColor = CColors.m_ColorWindowBackground,
          CornerRadius = 5,
          Content = layTerminzeit
        };
        // The margin comes from m_RelativeFrameMargin passed through CFrameMarginValueConverter,
        // which gets the parent view to compute the final value.
        frame.SetBinding(View.MarginProperty, "m_RelativeFrameMargin", converter:new CFrameMarginValueConverter(Parent));
        // The frame's alignment is bound separately from the text alignment through
        // m_FrameHorizontalOption.
        frame.SetBinding(View.HorizontalOptionsProperty, "m_FrameHorizontalOption");

        StackLayout layMain = new StackLayout
        {
          Orientation = StackOrientation.Vertical,
          Children = { CreateLabelUeberschrift(), frame },
          VerticalOptions = LayoutOptions.FillAndExpand
        };
        
        return new MFViewCell(layMain);
      });
    }
 
    /// <summary>
    /// Derives both names for the two-argument CreateImage from one base name. For example,
    /// "IconGelesen" gives "m_IconGelesenID" and "m_IsIconGelesenVisible", so the item's members
    /// must follow that naming.
    /// </summary>
    protected static Image CreateImage(string BindingNameMainName)
    {
      return CreateImage("m_" + BindingNameMainName + "ID", "m_Is" + BindingNameMainName + "Visible");
    }
  }
}
