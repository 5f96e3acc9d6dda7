/*
 * Builds the ListView cell template for photo documentation items. Each cell stacks an image
 * button, two red labels that appear when the image or sound failed to load, a caption button and
 * a sound icon. When the view reports options, an option button is added beside the stack. Every
 * control binds to item properties by name and passes the item itself as its command parameter, so
 * the commands forward taps to the matching handler on CFotoDokuItemBaseView.
 */
using System;
using Xamarin.Forms;
using ObbeNex.Base;
using ObbeNex.Controls;
using ObbeNex.ValueConverter;
using PelbeRen.FotoDoku.DocView;
using PelbeRen.FotoDoku.XmlElement;
using PelbeRen.FotoDoku.Base;

namespace PelbeRen.FotoDoku.DataTemplates
{
  class DataTemplate_FotoDokuItem
  {
    /// <summary>
    /// Width and height of each thumbnail.
    /// </summary>
    static int ImageSize = 128;

    public static DataTemplate Create(CFotoDokuItemBaseView FotoDokuItemBaseView)
    {
      // The lambda runs for each cell the list creates, so every cell gets its own controls and
      // HasOptions is checked again each time.
      DataTemplate DT = new DataTemplate(() =>
      {

        Label LabelTextImage = MFViewCell.CreateTransparentLabel("");
        LabelTextImage.LineBreakMode = Xamarin.Forms.LineBreakMode.TailTruncation;
        LabelTextImage.TextColor = Color.Red;
        // The converter turns the bound file name into the text shown for a file that was not
        // loaded; visibility is bound separately.
        LabelTextImage.SetBinding(Label.TextProperty, "m_ImageFilename",
          converter: new CConverterFromFileName_TextNichtGeladen()
          );
        LabelTextImage.SetBinding(Label.IsVisibleProperty, "m_IsLabelImageLadenFehlerVisible");

        Label LabelTextSound = MFViewCell.CreateTransparentLabel("");
        LabelTextSound.LineBreakMode = Xamarin.Forms.LineBreakMode.TailTruncation;
        LabelTextSound.TextColor = Color.Red;
        LabelTextSound.SetBinding(Label.TextProperty, "m_SoundFilename",
          converter: new CConverterFromFileName_TextNichtGeladen()
          );
        LabelTextSound.SetBinding(Label.IsVisibleProperty, "m_IsLabelSoundLadenFehlerVisible");

        LabelButton ButtonBeschriftungItemZeile = MFViewCell.CreateTransparentLabelButton();

        ButtonBeschriftungItemZeile.LineBreakMode = Xamarin.Forms.LineBreakMode.WordWrap;
        ButtonBeschriftungItemZeile.SetBinding(Label.TextProperty, "m_TextZeile");
        ButtonBeschriftungItemZeile.SetBinding(Label.IsVisibleProperty, "m_TextZeileIsVisible");
        // "." binds the parameter to the cell's binding context, which is the list item itself.
        ButtonBeschriftungItemZeile.SetBinding(LabelButton.CommandParameterProperty, ".");
        ButtonBeschriftungItemZeile.Command = new Command((Object Item) =>
        {
          // Items of any other type are ignored, as in each command below.
          XmlElement_FotoDoku_SingleItem FotoDokuSingleItem = Item as XmlElement_FotoDoku_SingleItem;
          if(FotoDokuSingleItem != null)
          {
            FotoDokuItemBaseView.OnBeschriftungClicked(FotoDokuSingleItem);
          }
        });

        StackLayout BeschriftungStack = new StackLayout
        {
          Orientation = StackOrientation.Vertical,
          VerticalOptions = LayoutOptions.FillAndExpand,
          HorizontalOptions = LayoutOptions.FillAndExpand,
          Padding = 0,
        };
        // The order of the children sets the vertical order on screen: image, error labels,
        // caption, then sound icon.
        BeschriftungStack.Children.Add(CreateImage(FotoDokuItemBaseView));
        BeschriftungStack.Children.Add(LabelTextImage);
        BeschriftungStack.Children.Add(LabelTextSound);
        BeschriftungStack.Children.Add(ButtonBeschriftungItemZeile);
        BeschriftungStack.Children.Add(CreateSoundIcon(FotoDokuItemBaseView));

        View rowView = BeschriftungStack;

        // Without options the plain vertical stack is the row. With options it is wrapped in a
        // horizontal stack with the button on the right.
        if(FotoDokuItemBaseView.HasOptions())
        {
          var ButtonEdit = CCommon.CreateOptionButton();
          ButtonEdit.VerticalOptions = LayoutOptions.Center;
          ButtonEdit.SetBinding(MFImageButton.CommandParameterProperty, ".");
          ButtonEdit.Command = new Command((Object Item) =>
          {
            XmlElement_FotoDoku_SingleItem FotoDokuSingleItem = Item as XmlElement_FotoDoku_SingleItem;
            if(FotoDokuSingleItem != null)
            {
              FotoDokuItemBaseView.OnItemOption(FotoDokuSingleItem);
            }
          });
          StackLayout BeschriftungZeileStack = new StackLayout
          {
            Orientation = StackOrientation.Horizontal,
            VerticalOptions = LayoutOptions.FillAndExpand,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            Padding = 0,
          };
          BeschriftungZeileStack.Children.Add(BeschriftungStack);
          BeschriftungZeileStack.Children.Add(ButtonEdit);

          rowView = BeschriftungZeileStack;
        }

        return new MFViewCell(rowView);
      });
      return DT;
    }

    protected static ImageWithFingerPaintButton CreateImage(CFotoDokuItemBaseView FotoDokuItemBaseView)
    {

      // The item view is passed as the image's main page, which supplies GetUeberschriftLabel.
      ImageWithFingerPaintButton IMAGE_SHOW_FR_LIST = new ImageWithFingerPaintButton(FotoDokuItemBaseView) { WidthRequest = ImageSize, HeightRequest = ImageSize };
      IMAGE_SHOW_FR_LIST.ActivatePreviewMode();
      // ImageFilename and Markierungen feed the helper's GetImage, which loads the file together
      // with its markings.
      IMAGE_SHOW_FR_LIST.SetBinding(ImageWithFingerPaintButton.ImageFilenameProperty, "m_ImageFilename");
      IMAGE_SHOW_FR_LIST.SetBinding(ImageWithFingerPaintButton.MarkierungenProperty, "m_Markierungen");
      IMAGE_SHOW_FR_LIST.SetBinding(Image.IsVisibleProperty, "m_ImageCtrlVisible");
      IMAGE_SHOW_FR_LIST.SetBinding(ImageWithFingerPaintButton.CommandParameterProperty, ".");
      IMAGE_SHOW_FR_LIST.Command = new Command((Object Item) =>
      {
        XmlElement_FotoDoku_SingleItem FotoDokuSingleItem = Item as XmlElement_FotoDoku_SingleItem;
        if(FotoDokuSingleItem != null)
        {
          FotoDokuItemBaseView.OnImageClicked(FotoDokuSingleItem);
        }
      });
      return IMAGE_SHOW_FR_LIST;
    }

    protected static MFImageButton CreateSoundIcon(CFotoDokuItemBaseView FotoDokuItemBaseView)
    {
      MFImageButton SoundImage = new MFImageButton();
      // Sized at four times the standard list icon size.
      SoundImage.WidthRequest = 4 * CCommon.DefaultListViewIconSize;
      SoundImage.HeightRequest = 4 * CCommon.DefaultListViewIconSize;
      SoundImage.Source = Converter.GetImageSource("ic_music.png");
      SoundImage.Aspect = Aspect.AspectFit;
      SoundImage.SetBinding(Image.IsVisibleProperty, "m_SoundCtrlVisible");
      SoundImage.SetBinding(MFImageButton.CommandParameterProperty, ".");
      SoundImage.Command = new Command((Object Item) =>
        {
          XmlElement_FotoDoku_SingleItem FotoDokuSingleItem = Item as XmlElement_FotoDoku_SingleItem;
          if(FotoDokuSingleItem != null)
          {
            FotoDokuItemBaseView.OnSoundClicked(FotoDokuSingleItem);
          }
        });

      return SoundImage;
    }
    /// <summary>
    /// One shared converter serves every sound icon.
    /// </summary>
    private static GetImageSourceFromName Converter = new GetImageSourceFromName();
  }
}
