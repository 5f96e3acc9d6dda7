/*
 * Wraps the start page in a NavigationPage and passes the app's sleep, resume and stop events on
 * to each page in the navigation stack that derives from PageBaseWithProgress. The parameterless
 * constructor passes null start data to the next constructor. That one builds MainPage from the
 * data, and the Page constructor then registers the program information and sets the navigation
 * root.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using PelbeRen.Pages;
using ObbeNex.App;
using ObbeNex.Base;
using ObbeNex.Pages;
using WebServerBase;
using Xamarin.Essentials;

namespace PelbeRen
{
    public partial class App : Application
    {
		public static int m_bDontClosePagesInSleep = 0;
		/// <summary>
		/// The cast tells the compiler which overload to call, because a bare null would fit both
		/// the start-data and the Page constructor.
		/// </summary>
		public App() : this((CStartApplicationWithData)null)
		{
		}
		public App(CStartApplicationWithData StartData = null) : this(root: new MainPage( StartData ))
		{
		}
		public App(Page root)
        {
			
            InitializeComponent();
            CProgrammInformation.Set(this, "MF mobil", "3.0.0");
            
			MainPage = new NavigationPage(root);
		}

        protected override void OnStart()
        {
            // Handle when your app starts
        }

        protected override void OnSleep()
        {
			foreach (Page page in MainPage.Navigation.NavigationStack)
			{
				if (page is PageBaseWithProgress)
				{
					(page as PageBaseWithProgress).OnSleep();
				}
			}
            base.OnSleep();
        }

		/// <summary>
		/// The app stops (its Android activity is destroyed): each page of the stack gets
		/// OnStopApplicationNow, e.g. the update page saves its data state.
		/// </summary>
		public void OnStopApplicationNow()
		{
			foreach (Page page in MainPage.Navigation.NavigationStack)
			{
				(page as PageBaseWithProgress)?.OnStopApplicationNow();
			}
		}
		 
		protected override void OnResume()
		{
			base.OnResume();

			List<Page> Stack = new List<Page>();
			 
			// The loop runs over a copy of the stack, so a page that navigates in OnResume does
			// not change the list while it is being read.
			Stack.AddRange(MainPage.Navigation.NavigationStack);

			foreach (Page page in Stack)
			{
				if (page is PageBaseWithProgress)
				{
					(page as PageBaseWithProgress).OnResume();
				}
			}
		}
	}
}
