/*
 * Builds list rows made of a check box followed by a single-line text label, both bound to the row
 * item. Text and text color are always bound. Alignment, font attributes, decorations and
 * check-box visibility are bound only when the given item type has the matching property, or when
 * no type is given.
 */
using System;
using Xamarin.Forms;

using ObbeNex.Controls;
using ObbeNex.Base;

namespace ObbeNex.DataTemplates
{
    public class DataTemplate_SimpleTextMitCheckbox
    {
        public static DataTemplate Create(Type obj = null)
        {
            // The template's factory creates a fresh view for each new cell.
            return new DataTemplate(() => {
                return new MFViewCell(CreateView(obj));
            });
        }

        public static View CreateView(Type obj = null)
        {
            Label LabelText = MFViewCell.CreateTransparentLabel("");
                LabelText.LineBreakMode = LineBreakMode.NoWrap;
                LabelText.SetBinding(Label.TextProperty      , "m_ListItemText");
                LabelText.SetBinding(Label.TextColorProperty , "m_TextColor");

            if (CHabeProperty.HabeProperty(obj, "m_HorizontalTextAlignment")  ) {
                LabelText.SetBinding(Label.HorizontalTextAlignmentProperty, "m_HorizontalTextAlignment");
            }

            if (CHabeProperty.HabeProperty(obj, "m_FontAttr")  ) {
                LabelText.SetBinding(Label.FontAttributesProperty, "m_FontAttr");
            }

            if (CHabeProperty.HabeProperty(obj, "m_TextDecoration")  ) {
                LabelText.SetBinding(Label.TextDecorationsProperty, "m_TextDecoration");
            }

            var horizontalContent = new StackLayout {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children = {
                    CreateCheckBox(obj),
                    LabelText
                }
            };
            // Row height follows the control font size; for example, a font size of 10 gives a
            // height of 18.
            horizontalContent.HeightRequest = 1.8 * CCommon.DefaultCtrlFontSize;
            return horizontalContent;
        }

        public static View CreateCheckBox(Type obj = null)
        {
            CheckButtonDrawing CKB_Data = new CheckButtonDrawing();
            CKB_Data.SetBinding(CheckButtonDrawing.CheckedProperty        , "m_ListItemChecked");
            // The background color is bound through the property declared on the radio check-mark
            // base class to the item's BkColor.
            CKB_Data.SetBinding(ObbeNex.Controls.RadioButton.BaseRadioCheckMarkCanvsaView.BackgroundColorProperty, "BkColor");

            if (CHabeProperty.HabeProperty(obj, "m_CheckBoxIsVisible")  ) {
                CKB_Data.SetBinding(CheckButtonDrawing.IsVisibleProperty, "m_CheckBoxIsVisible");
            }

            return CKB_Data;
        }
    }
}
