/*
 * Builds the list cells for foto-doku items. Each cell is a vertical stack of an image, a text
 * label and a sound icon. Each part binds its content and visibility to properties of the row
 * item, and binds its CommandParameter to "." so the command receives the item itself. Every
 * command checks the item's type and forwards to the matching IFotoDokuClicked method of the view
 * passed in. When that view reports HasOptions, the stack is placed in a horizontal stack next to
 * an option button. Create wraps this in a DataTemplate that builds a new cell each time the list
 * asks for one.
 */
using ObbeNex.Base;
using ObbeNex.Controls;
using ObbeNex.ValueConverter;
using Plugin.Media;
using SkiaSharp;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace ObbeNex.AlmeNo
{
    public class DataTemplate_AlmeNoItem
    {
		/// <summary>
		/// The image button is square, 128 by 128, with a margin of 5.
		/// </summary>
		static int ImageSize = 128;
		static GetImageSourceFromName Converter = new GetImageSourceFromName();

		public static StackLayout CreateMainCell(IFotoDokuClicked ParentView)
		{
			LabelButton lbl = MFViewCell.CreateTransparentLabelButton();
			lbl.LineBreakMode = LineBreakMode.WordWrap;
			lbl.SetBinding(Label.TextProperty, "m_TextZeile");
			lbl.SetBinding(View.IsVisibleProperty, "m_TextZeileIsVisible");
			// "." binds the whole row item, which the command below then receives as its argument.
			lbl.SetBinding(LabelButton.CommandParameterProperty, ".");
			lbl.Command = new Command<object>((Item) =>
			{
				// A null or differently typed parameter is ignored.
				if (Item is XmlElement_ReSyncVonPC_FotoDoku_SingleItem)
				{
					(ParentView as IFotoDokuClicked).OnTextClicked(Item as XmlElement_ReSyncVonPC_FotoDoku_SingleItem);
				}
			});

			StackLayout sl = new StackLayout()
			{
				Orientation = StackOrientation.Vertical,
				VerticalOptions = LayoutOptions.FillAndExpand,
				HorizontalOptions = LayoutOptions.FillAndExpand
			};
			sl.Children.Add(CreateImage(ParentView));
			sl.Children.Add(lbl);
			sl.Children.Add(CreateSoundIcon(ParentView));

			StackLayout slRes = sl;
			// HasOptions is read once per created cell, so a later change to it does not affect
			// cells that already exist.
			if (ParentView.HasOptions())
			{
				CShortcutImage optionButton = CCommon.CreateOptionButton();
				optionButton.VerticalOptions = LayoutOptions.Center;
				optionButton.SetBinding(MFImageButton.CommandParameterProperty, ".");
				optionButton.Command = new Command<object>((Item) =>
				{
					if (Item is XmlElement_ReSyncVonPC_FotoDoku_SingleItem)
					{
						(ParentView as IFotoDokuClicked).OnItemOption(Item as XmlElement_ReSyncVonPC_FotoDoku_SingleItem);
					}
				});

				StackLayout slEx = new StackLayout()
				{
					Orientation = StackOrientation.Horizontal,
					VerticalOptions = LayoutOptions.FillAndExpand,
					HorizontalOptions = LayoutOptions.FillAndExpand,
					Padding = 0
				};
				slEx.Children.Add(sl);
				slEx.Children.Add(optionButton);
				// The caller receives the outer horizontal stack, with the original vertical stack
				// nested inside it.
				slRes = slEx;
			}
			return slRes;
		}

		public static DataTemplate Create(IFotoDokuClicked ParentView)
        {
			// The factory captures ParentView, so every cell's commands call the same view.
			return new DataTemplate(() =>
			{
				return new MFViewCell(CreateMainCell(ParentView));
			});
		}

		protected static SKImageButton_Base64 CreateImage(IFotoDokuClicked ParentView)
		{
			SKImageButton_Base64 img = new SKImageButton_Base64(ParentView.GetMainParent()) { WidthRequest = ImageSize, HeightRequest = ImageSize, Margin = 5 };
			img.ActivatePreviewMode();
			// The image comes from the item's base64 string, and it is shown in preview mode at
			// the small fixed size.
			img.SetBinding(SKImageButton_Base64.ImageAsBase64Property, "m_ImageBase64");
			img.SetBinding(View.IsVisibleProperty, "m_ImageCtrlVisible");
			img.SetBinding(SKImageButton_Base64.CommandParameterProperty, ".");
			img.Command = new Command<object>((Item) =>
			{
				if (Item is XmlElement_ReSyncVonPC_FotoDoku_SingleItem)
				{
					(ParentView as IFotoDokuClicked).OnImageClicked(Item as XmlElement_ReSyncVonPC_FotoDoku_SingleItem);
				}
			});

			return img;
		}

		protected static MFImageButton CreateSoundIcon(IFotoDokuClicked ParentView)
		{
			MFImageButton img = new MFImageButton
			{
				WidthRequest = 4 * CCommon.DefaultListViewIconSize,
				HeightRequest = 4 * CCommon.DefaultListViewIconSize,
				Source = Converter.GetImageSource("ic_music.png"),
				Aspect = Aspect.AspectFit
			};

			img.SetBinding(View.IsVisibleProperty, "m_SoundCtrlVisible");
			img.SetBinding(MFImageButton.CommandParameterProperty, ".");
			img.Command = new Command<object>((Item) =>
			{
				if (Item is XmlElement_ReSyncVonPC_FotoDoku_SingleItem)
				{
					(ParentView as IFotoDokuClicked).OnSoundClicked(Item as XmlElement_ReSyncVonPC_FotoDoku_SingleItem);
				}
			});
			return img;
		}
	}
}
