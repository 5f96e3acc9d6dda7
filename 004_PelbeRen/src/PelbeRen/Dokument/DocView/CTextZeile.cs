/*
 * A list row that shows a left and a right text in one shared font style and a settable background
 * color. The base class gets the texts, styles and color through the overridden getters, and
 * setting BkColor raises a change notice for them.
 */
using System.Runtime.CompilerServices;
using System.ComponentModel;

using Xamarin.Forms;

using ObbeNex;
using ObbeNex.Base;


namespace PelbeRen.Dokument.DocView
{
	public class CTextZeile : CSimpleListEntry_OneLineLeftRight, IListViewItem, INotifyPropertyChanged
	{
		public string m_ZeilenTextLeft;
		public string m_ZeilenTextRight;

		public bool m_bBold;
		public bool m_bItalic;

		public Color m_AlternatingBkColor = Color.Transparent; 

		private Color _CurrentBkColor = Color.Transparent; 

		public CTextZeile()
		{
			m_ZeilenTextLeft = "";
			m_ZeilenTextRight = "";
		}

		public CTextZeile(string _ZeilenTextLeft, string _ZeilenTextRight)
		{
			m_ZeilenTextLeft = _ZeilenTextLeft;
			m_ZeilenTextRight = _ZeilenTextRight;
		}

		protected override string GetTextLeft()
		{
			return(m_ZeilenTextLeft);
		} 

		protected override string GetTextRight()
		{
			return(m_ZeilenTextRight);
		}

		/// <summary>
		/// Bold takes priority over italic. With both flags set, only Bold is returned, because the
		/// flags are never combined.
		/// </summary>
		protected FontAttributes GetFontAttributes()
		{
			if (m_bBold == true)
				return(FontAttributes.Bold);

			if (m_bItalic == true)
				return(FontAttributes.Italic);

			return(FontAttributes.None);
		}

		protected override FontAttributes GetFontAttributesLeft()
		{
			return(GetFontAttributes());
		}

		protected override FontAttributes GetFontAttributesRight()
		{
			return(GetFontAttributes());
		}

		public event PropertyChangedEventHandler PropertyChanged;

		public Color BkColor
		{
			get { return _CurrentBkColor; }
			set 
			{ 
				_CurrentBkColor = value; 

				// The notice is named "MainBkColor", not "BkColor", so listeners on "BkColor" get
				// no notice. The name matches GetMainBkColor, which returns this same field.
				PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("MainBkColor")); 
			}
		}

		protected override Color GetMainBkColor()
		{
			return(_CurrentBkColor);
		}
	}
}
