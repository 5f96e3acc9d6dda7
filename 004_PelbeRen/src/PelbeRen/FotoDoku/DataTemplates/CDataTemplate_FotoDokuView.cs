/*
 * Builds the Xamarin.Forms row template for the photo-documentation list, plus a converter that
 * puts a fixed prefix in front of a bound file name. Each cell binds to its item through
 * property-name strings. It shows three status icons whose visibility comes from boolean
 * properties, a date line, the m_ZeileFuer line, and a red error line that appears only while its
 * flag is set. Tapping the detail area plays a press animation and then passes the item to the
 * parent view's OnItemAction. The option button beside it passes the item to OnItemOption instead.
 */
using PelbeRen.FotoDoku.DocView;
using ObbeNex.ValueConverter;
using Xamarin.Forms;
using ObbeNex.Controls;
using PelbeRen.FotoDoku.XmlElement;
using ObbeNex.Base;

namespace PelbeRen.FotoDoku.DataTemplates
{

  class DataTemplate_FotoDoku
  {
    /// <summary>
    /// One shared instance for all cells; CreateImage_H uses it to turn icon resource names into
    /// image sources.
    /// </summary>
    static GetImageSourceFromName Converter = new GetImageSourceFromName();

    /// <summary>
    /// The returned template runs the lambda once for each cell it creates. Parent is captured by
    /// the command closures, so every tap in every cell reaches this one view.
    /// </summary>
    public static DataTemplate Create(CFotoDokuMainView Parent)
    {
      return new DataTemplate(
            () =>
            {

              StackLayout ControlLayout_H0 = new StackLayout() { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.End, Padding = 0};
              // CreateImage builds the visibility binding name from its second argument. For
              // example, "IconCancel" becomes "m_IsIconCancelVisible". The icon row is
              // right-aligned through its End option.
              ControlLayout_H0.Children.Add(CreateImage("abbrechen_blueonwhite.png", "IconCancel"));
              ControlLayout_H0.Children.Add(CreateImage("Ok_blue.png", "IconOK"));
              ControlLayout_H0.Children.Add(CreateImage("aktualisieren_blueonwhite.png", "IconAktualisieren"));



              Label ZeileDatumLabel = MFViewCell.CreateTransparentLabel("");
              ZeileDatumLabel.LineBreakMode = LineBreakMode.TailTruncation;
              // StartAndExpand lets the date take the width the icons leave free. Tail truncation
              // keeps long text on one line.
              ZeileDatumLabel.HorizontalOptions = LayoutOptions.StartAndExpand;
              ZeileDatumLabel.SetBinding(Label.TextProperty, "m_ZeileDatum");

              StackLayout ControlLayout_H1 = new StackLayout() { Orientation = StackOrientation.Horizontal, Padding = 0 };
              ControlLayout_H1.Children.Add(ControlLayout_H0);
              ControlLayout_H1.Children.Add(ZeileDatumLabel);



              Label ZeileFuerLabel = MFViewCell.CreateTransparentLabel("");
              ZeileFuerLabel.LineBreakMode = LineBreakMode.TailTruncation;
              ZeileFuerLabel.SetBinding(Label.TextProperty, "m_ZeileFuer");

              Label ZeileFehlerLabel = MFViewCell.CreateTransparentLabel("");
              // Unlike the other two lines, the error text wraps so that the whole message stays
              // readable.
              ZeileFehlerLabel.LineBreakMode = LineBreakMode.WordWrap;
              ZeileFehlerLabel.TextColor = Color.Red;
              ZeileFehlerLabel.SetBinding(Label.TextProperty, "m_ZeileFehler");
              // Visibility is bound separately, so the red line takes no space while the flag is
              // false.
              ZeileFehlerLabel.SetBinding(Label.IsVisibleProperty, "m_ZeileFehlerIsVisible");




              StackLayout DetailLayout = new StackLayout() { Orientation = StackOrientation.Vertical};

              DetailLayout.VerticalOptions = LayoutOptions.FillAndExpand;
              DetailLayout.HorizontalOptions = LayoutOptions.FillAndExpand;

              DetailLayout.Children.Add(ControlLayout_H1);
              DetailLayout.Children.Add(ZeileFuerLabel);
              DetailLayout.Children.Add(ZeileFehlerLabel);

              // DataCell is the same object as DetailLayout. Only this area gets the tap
              // recognizer, so touching the option button beside it does not trigger the item
              // action.
              StackLayout DataCell = DetailLayout;


              TapGestureRecognizer tapGestureRecognizer_GehZuArtikel = new TapGestureRecognizer();
              // The "." path binds the cell's own BindingContext, so the command receives the list
              // item itself.
              tapGestureRecognizer_GehZuArtikel.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
              tapGestureRecognizer_GehZuArtikel.Command = new Command<object>(
                async (object Item) =>
                {
                  // The press animation is awaited first, so OnItemAction runs only after the
                  // visual feedback has finished.
                  await CCommon.ShowPress(DataCell);
                  Parent.OnItemAction(Item as XmlElement_FotoDokuItem);
                }
              );
              DataCell.GestureRecognizers.Add(tapGestureRecognizer_GehZuArtikel);

              ObbeNex.Base.CShortcutImage OptionButton = CCommon.CreateOptionButton();
              OptionButton.VerticalOptions = LayoutOptions.End;
              OptionButton.HorizontalOptions = LayoutOptions.End;
              OptionButton.SetBinding(ObbeNex.Base.MFImageButton.CommandParameterProperty, ".");

              OptionButton.Command = new Command<object>(Item =>
              {

                // The type check means the option callback fires only for XmlElement_FotoDokuItem
                // contexts; any other object is ignored.
                if (Item is XmlElement_FotoDokuItem)
                {
                  Parent.OnItemOption(Item as XmlElement_FotoDokuItem);
                }
              }
              );


              // Both children expand inside this row, and the option button keeps its End
              // alignment at the right edge.
              StackLayout H1 = new StackLayout() { Orientation = StackOrientation.Horizontal, VerticalOptions = LayoutOptions.FillAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand };
              H1.Children.Add(DataCell);
              H1.Children.Add(OptionButton);

              return new MFViewCell(H1);
            }
        );
    }


    /// <summary>
    /// The icon source is fixed when the image is created. Only its visibility follows the bound
    /// item.
    /// </summary>
    protected static Image CreateImage_H(string IconResName, string BindingName_IconIsVisible)
    {
      var x = CCommon.CreateSmallImageForListView();
      x.Source = Converter.GetImageSource(IconResName);

      x.SetBinding(Image.IsVisibleProperty, BindingName_IconIsVisible);
      return x;
    }

    protected static Image CreateImage(string IconResName, string BindingNameMainName)
    {
      return CreateImage_H(IconResName, "m_Is" + BindingNameMainName + "Visible");
    }
  }

  /// <summary>
  /// Convert casts value to string, so a non-string value throws InvalidCastException. A null value
  /// gives just the prefix, because string concatenation treats null as empty.
  /// </summary>
  public class CConverterFromFileName_TextNichtGeladen : Xamarin.Forms.IValueConverter
  {
    public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      return "Nicht geladen: " + (string)value;
    }


    /// <summary>
    /// ConvertBack hands the value back unchanged and does not strip the prefix.
    /// </summary>
    public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      return value;
    }
  }
}
