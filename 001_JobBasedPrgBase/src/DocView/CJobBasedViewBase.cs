/*
 * Adds a closed or editable state to a job document's view. The flag lives in the document's XML
 * element, and the menus read it each time they are built. The main menu offers either closing or
 * re-enabling edit mode, and the shortcut bar shows an info marker while the job is closed. Each
 * toggle calls UpdateShortcutMenu so the menus follow the new state. Loading tries a temporarily
 * saved copy first when the document asks for it, and falls back to the normal file.
 */
using Xamarin.Forms;
using ObbeNex.Base;
using ObbeNex.DocView;


namespace JobBasedPrgBase.DocView
{
	public class CJobBasedViewBase : CBaseView_TechData
	{
		private CJobBasedDocBase m_JobBasedDocBase;


		public bool m_bJobAbgeschlossen
		{
			get{ return m_JobBasedDocBase.m_XmlElement_Abgeschlossen.Value; }
		}

		protected string m_strAbschliessen = "Abschließen";


		public CJobBasedViewBase(CJobBasedDocBase _Doc) : base(_Doc)
		{
			m_ToolbarOben.m_bHasMenuOption = true;
			m_JobBasedDocBase = _Doc;
		}

		protected virtual void AddMenueEintraege_Aenderungsmodus()
		{
			if (m_bJobAbgeschlossen)
			{
				AddMenuButton("Änderungsmodus aktivieren", OnAenderungsModusAktivieren, false);
			}
			else
			{
				AddMenuButton(m_strAbschliessen, OnAbschliessen, false);
			}
		}

		protected override void AddMenueEintraege_Ende()
		{
			AddMenueEintraege_Aenderungsmodus();

			base.AddMenueEintraege_Ende();
		}

		protected virtual void OnAenderungsModusAktivieren()
		{
			// Unlike closing, reopening only marks the document modified and does not save it.
			m_JobBasedDocBase.m_XmlElement_Abgeschlossen.Value = false;
			m_JobBasedDocBase.SetModified(true);
			UpdateShortcutMenu();
		}

		protected virtual async void OnAbschliessen()
		{
			m_JobBasedDocBase.m_XmlElement_Abgeschlossen.Value = true;
			// Closing is saved at once. If the save fails, the flag stays set in memory and the
			// error is shown.
			CSuccessResult rs = await m_Doc.OnSaveDocument();
			if (CSuccessResult.Success(rs) == false)
			{
				await CSuccessResult.ShowFehlermeldung(rs, this);
			}

			UpdateShortcutMenu();
		}

		protected virtual void AddShortcutMenueEintraege_JobAbgeschlossen()
		{
			if (m_bJobAbgeschlossen)
			{
				AddShortcutImageButton("information.png", () => OnIstAbgeschlossen());
				AddShortcutTextButton("abgeschlossen", () => OnIstAbgeschlossen());
			}
		}

		protected override void AddShortcutMenueEintraege()
		{
			base.AddShortcutMenueEintraege();
			AddShortcutMenueEintraege_JobAbgeschlossen();
		}

		private void OnIstAbgeschlossen()
		{
			DisplayAlert("Information", "Das Dokument wurde als abgeschlossen markiert.\nÄnderungen nicht möglich.\nAufheben über das Menü.", "OK");
		}

		protected void LadeDaten_CanBlock_Direct()
		{
			base.LadeDaten_CanBlock();
		}
		protected override void LadeDaten_CanBlock()
		{
			if (FileNameToOpen != null)
			{
				if (m_JobBasedDocBase.m_bOpenTempSavedFile)
				{
					string OldFilename = FileNameToOpen;
					// The temporary copy has the same name plus ".tmpsav", e.g. "job1.xml" becomes
					// "job1.xml.tmpsav".
					FileNameToOpen += ".tmpsav";
					base.LadeDaten_CanBlock();
					if (CSuccessResult.Success(m_OpenSuccessResult))
					{
						m_JobBasedDocBase.DoneOpenTemporarySavedFile(OldFilename);
						// DisplayAlert is a UI call, so it is posted to the main thread from this
						// loader, which may block.
						Device.BeginInvokeOnMainThread(()=>DisplayAlert("Achtung", "Das Dokument wurde nicht gespeichert. Es wurde der letzte Zustand geöffnet.", "Ok"));
					}
					else
					{
						// The real name is restored before the fallback load so that
						// FileNameToOpen does not keep the ".tmpsav" suffix.
						FileNameToOpen = OldFilename;
						LadeDaten_CanBlock_Direct();
						if (CSuccessResult.Success(m_OpenSuccessResult))
						{
							Device.BeginInvokeOnMainThread(() => DisplayAlert("Achtung", "Das Dokument wurde nicht gespeichert. Das temp. gespeicherte Dokument konnte nicht geladen werden. Es wurde der letzte gespeicherte Zustand geöffnet.", "Ok"));
						}
					}
				}
				else
				{
					LadeDaten_CanBlock_Direct();
				}
			}
			else
			{
				LadeDaten_CanBlock_Direct();
			}
		}

	}

}
