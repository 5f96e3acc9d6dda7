/*
 * Abstract builder for a start page made of labels, buttons, horizontal lines and "flat" tap rows.
 * Subclasses decide where views go (AddToStartViews) and report the most recently added view
 * (GetLastStartViews). Every regular view passes through AddStartView, which uses the shared flag
 * m_bStartAbstand. While the flag is set, the next view is preceded by a transparent separator.
 * AddSeparator clears the flag, and AddStartAbstand sets it again. Font sizes and spacing are
 * scaled through CProgrammKonfigurationBase.GetAnzeigeGroesse. Virtual hooks supply icon
 * resources, separator height and view margins, and the base versions resolve no icons.
 */
using ObbeNex.Base;
using System;
using ObbeNex.ValueConverter;
using System.Reflection;

namespace ObbeNex.Pages
{
    public abstract  class PageWithStartButtonsHelper
    {
        public abstract void AddToStartViews(Xamarin.Forms.View vw);
        public abstract Xamarin.Forms.View GetLastStartViews();

        /// <summary>
        /// The size is computed on every read from a base of 20, so it follows the current
        /// display-size setting.
        /// </summary>
        public static int DefaultButtonFontSize
        {
            get
            {
                return CProgrammKonfigurationBase.GetAnzeigeGroesse(20);
            }
        }

        public static int DefaultTextFontSize
        {
            get
            {
                return CProgrammKonfigurationBase.GetAnzeigeGroesse(14);
            }
        }
        public static int DefaultButtonAbstand
        {
            get
            {
                return  CProgrammKonfigurationBase.GetAnzeigeGroesse(12);
            }
        }

        public static int DefaultButtonHeight
        {
            get
            {
                return CProgrammKonfigurationBase.GetAnzeigeGroesse(30);
            }
        }

        /// <summary>
        /// It starts as true, so the very first view added gets a separator above it.
        /// </summary>
        public bool m_bStartAbstand = true;

		public void AddSeparator()
		{
			Xamarin.Forms.BoxView view = new Xamarin.Forms.BoxView
			{
				Color = Xamarin.Forms.Color.Transparent
			};

			// The separator height comes from the virtual hook, which is 1 unless overridden.
			view.HeightRequest = GetSeparatorHeight();
			AddToStartViews(view);
			// Clearing the flag limits each request to one separator. Calling AddSeparator
			// directly also cancels a pending one.
			m_bStartAbstand = false;
		}

		public void AddStartView(Xamarin.Forms.View vw)
		{
			if (m_bStartAbstand)
			{
				AddSeparator();
            }
            // The margin is applied before the view is handed to the subclass.
            InitMargin(vw);
			AddToStartViews(vw);
		}

		public Xamarin.Forms.Label AddStartTextBold(string Text)
		{
			return AddStartText(Text, true);
		}

		public Xamarin.Forms.Label AddStartTextNormal(string Text)
		{
			return AddStartText(Text, false);
		}

		public Xamarin.Forms.Label AddStartTextNormal(Xamarin.Forms.FormattedString Text)
		{
			return AddStartText(Text, false);
		}


		protected Xamarin.Forms.Label AddStartText(string Text, bool bBold)
		{
			Xamarin.Forms.Label _lbl = CCommon.CreateTextLabel(Text);
			_lbl.FontSize = DefaultTextFontSize;
			if (bBold)
			{
				_lbl.FontAttributes = Xamarin.Forms.FontAttributes.Bold;
			}
			AddStartView(_lbl);
			return _lbl;
		}

		protected Xamarin.Forms.Label AddStartText(Xamarin.Forms.FormattedString Text, bool bBold)
		{
			Xamarin.Forms.Label lbl = CCommon.CreateTextLabel(Text);
			lbl.FontSize = DefaultTextFontSize;
			if (bBold)
			{
				lbl.FontAttributes = Xamarin.Forms.FontAttributes.Bold;
			}
			AddStartView(lbl);
			return lbl;
		}

        public void AddStartButton(string Bezeichnung, T_StartAction StartAction, string IconID= null)
		{
			// The image button is used only if the icon name and the assembly both resolve. With
			// the base hooks, which return "" and null, it never is.
			if (!String.IsNullOrEmpty(IconID))
			{
				String ImageName = GetResName(IconID);
				Assembly _ObbeNexAssembly = GetResAssembly();
				if (!String.IsNullOrEmpty(ImageName) && _ObbeNexAssembly != null)
				{
					AddStartView(new CStartButtonWithImage(Bezeichnung, StartAction, ImageName, _ObbeNexAssembly).GetMainView(null));
					return;
				}
				// An icon was requested but could not be resolved. After the assert, a plain text
				// button is added instead.
				CObject.ASSERT(false);
            }
			AddStartView(new CStartButton(Bezeichnung, StartAction).GetMainView(null));
		}

		public bool IsLastViewHorizontalLine()
		{
			return GetLastStartViews() is CHorizontalLine;
		}

		public void AddHorizontalLine()
		{
            AddStartView(new CHorizontalLine());
		}

		/// <summary>
		/// Surrounds a view with horizontal lines without doubling them. Two flat buttons in a row
		/// produce line, A, line, B, line, because the second call sees a line as the last view.
		/// When nothing has been added yet (null), no leading line is added.
		/// </summary>
		private void AddFlatView(Xamarin.Forms.View vw)
        {
            // Wenn die letzte View keine Linie ist, dann die Linie erstmal hinzufügen
            Xamarin.Forms.View _xView = GetLastStartViews();
           if (_xView != null && !(_xView is CHorizontalLine))
				AddHorizontalLine();

			// dann die vw
			AddStartView(vw);

			// und am ende nochmals eine Linie
			AddHorizontalLine();
		}

		public static int DefaultFramePadding = 5;

        public void AddFlatStartButton(Xamarin.Forms.FormattedString Bezeichnung, Action StartAction, Xamarin.Forms.ImageSource IconImageSrc, params CFlatStartButtonAction [] actions)
        {
			Xamarin.Forms.Label label = new Xamarin.Forms.Label
			{
				HorizontalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand,
				HorizontalTextAlignment = Xamarin.Forms.TextAlignment.Start,
				VerticalOptions = Xamarin.Forms.LayoutOptions.Center,
				LineBreakMode = Xamarin.Forms.LineBreakMode.WordWrap,
				FontSize = DefaultButtonFontSize
			};
			label.BackgroundColor = Xamarin.Forms.Color.Transparent;
			label.TextColor = CColors.m_ColorForeground;
			label.FormattedText = Bezeichnung;

			// With no icon and no actions, the label alone is the row and receives the tap.
			if (IconImageSrc == null && (actions.Length == 0))
			{
				AddFlatView(label);
				CCommon.AddTapGesture(label, StartAction);
				return;
			}

			Xamarin.Forms.Image img = null;
			if (IconImageSrc != null)
			{
				img = new Xamarin.Forms.Image
				{
					BackgroundColor = Xamarin.Forms.Color.Transparent,
					WidthRequest = CCommon.DefaultIconSize,
					HeightRequest = CCommon.DefaultIconSize,
					Aspect = Xamarin.Forms.Aspect.AspectFit,
					Source = IconImageSrc
				};
			}

			Xamarin.Forms.StackLayout sl = new Xamarin.Forms.StackLayout()
			{
				Orientation = Xamarin.Forms.StackOrientation.Horizontal,
				HorizontalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand,
				BackgroundColor = Xamarin.Forms.Color.Transparent,
				Spacing = 20
			};

			if (img != null)
				sl.Children.Add(img);

			sl.Children.Add(label);

			// The tap is attached to the icon-and-label stack before it is wrapped, so tapping an
			// action icon does not also run StartAction.
			CCommon.AddTapGesture(sl, StartAction);

			if (actions != null && actions.Length > 0)
			{
				Xamarin.Forms.StackLayout xSl = new Xamarin.Forms.StackLayout()
				{
					Orientation = Xamarin.Forms.StackOrientation.Horizontal,
					HorizontalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand,
					BackgroundColor = Xamarin.Forms.Color.Transparent,
					Spacing = 0
				};
                xSl.Children.Add(sl);
                // From here on, sl is the outer stack, so the action icons are appended beside the
                // inner stack and the outer stack is what gets added.
                sl = xSl;

				foreach (CFlatStartButtonAction action in actions)
				{
					// Null entries in actions are skipped. Every other action gets its own icon
					// and its own tap handler.
					if (action != null)
					{
						Xamarin.Forms.Image imgAction = new Xamarin.Forms.Image
						{
							BackgroundColor = Xamarin.Forms.Color.Transparent,
							HorizontalOptions = Xamarin.Forms.LayoutOptions.End,
							WidthRequest = CCommon.DefaultIconSize,
							HeightRequest = CCommon.DefaultIconSize,
							Aspect = Xamarin.Forms.Aspect.AspectFit,
							Source = action.m_ImgSrc
						};
						CCommon.AddTapGesture(imgAction, action.m_Action);
						sl.Children.Add(imgAction);
					}
				}
			}
			AddFlatView(sl);
		}

		public void AddStartAbstand()
        {
            // erzeugt einen Abstand am Anfang der neuen Konstruktion
            m_bStartAbstand = true;
        }

        /// <summary>
        /// The base returns no name, which makes AddStartButton fall back to a plain button.
        /// </summary>
        public virtual String GetResName(String IconID)
        {
            return "";
        }

        public virtual Assembly GetResAssembly()
        {
            return null;
        }

        public virtual int GetSeparatorHeight()
        {
            return 1;
        }

        /// <summary>
        /// The default gives every start view a 4-unit margin on all sides.
        /// </summary>
        public virtual  void InitMargin(Xamarin.Forms.View vw)
        {
			vw.Margin = new Xamarin.Forms.Thickness(4, 4, 4, 4);
		}

		public Xamarin.Forms.ImageSource GetGlobalImage(String strImg)
		{
			return GetImageSourceFromName.Current.GetImageSource(strImg);
		}

		public void AddFlatStartButton_JetztKonfigurieren(Action StartAction)
		{
			// The string converts implicitly to a FormattedString. Together with the icon, that
			// selects the icon-and-label branch, which has no actions.
			AddFlatStartButton("Jetzt Konfigurieren", StartAction, GetGlobalImage("aktualisieren_blueonwhite.png"));
		}

		public void AddFlatStartButton_JetztAktualisieren(Action StartAction)
		{
			AddFlatStartButton("Jetzt aktualisieren", StartAction, GetGlobalImage("aktualisieren_blueonwhite.png"));
		}

		public void AddFlatStartButton_JetztAendern(Action StartAction)
		{
			AddFlatStartButton("Jetzt ändern", StartAction, GetGlobalImage("aktualisieren_blueonwhite.png"));
		}


	}
}
