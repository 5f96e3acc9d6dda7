/*
 * Shows one construction-diary note in a read-only editor. The edit subclass changes an existing
 * note or appends a new one to the parent's note list. The show page fills the editor only after
 * it appears and offers edit and delete shortcuts when the parent allows editing. Choosing edit
 * replaces the show page with the edit page. Both pages write straight into the list returned by
 * the parent's GetNotizen() and mark the diary document as modified.
 */
using LibAuftrag.DocView;
using PelbeRen;
using PelbeRen.DocView;
using ObbeNex;
using ObbeNex.Base;
using ObbeNex.Controls;
using ObbeNex.DocView;
using ObbeNex.Pages;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace LibAuftrag.Pages
{
	// anzeigen einer Notiz

	class CBautagebuchNotizShow:CBaseView
	{
		protected CBautagebuchNotizBaseView m_Parent;
		protected CNotizItem m_OriginalItem;
		protected CMyEditorMantel m_EditorMantel;
		protected CMyEditor m_Editor=>m_EditorMantel.GetView();
		CHinweisRegiestundenHelper m_HinweisRegiestunden;


		/// <summary>
		/// _Item may be null. The edit subclass treats null as a new note, and the show page then
		/// offers no edit or delete shortcuts.
		/// </summary>
		internal CBautagebuchNotizShow(CBautagebuchNotizBaseView _Parent,CNotizItem _Item)
		{
			m_Parent=_Parent;
			m_OriginalItem=_Item;
			m_EditorMantel=CCommon.CreateMyEditor("");
			m_Editor.m_bSetCursorToBeginWhenFocused=true;		// nur für Edit, macht hier nichts
			SetShrinkForIOSKeyboard(m_Editor);
		}

		protected override Task OnAfterAppearing()
		{
			// A null item leaves the editor empty, which is the starting state for entering a new
			// note in the edit subclass.
			if (m_OriginalItem!=null)
			{
				m_Editor.Text=m_OriginalItem.m_Notiz;
			}

			m_Editor.Focus();

			return base.OnAfterAppearing();
		}


		protected virtual bool IsReadOnly()
		{
			return true;
		}

		protected override void AddContent(bool bIsHoriz,StackLayout Parent)
		{
			m_Editor.IsReadOnly=this.IsReadOnly();

			// The editor is added through the callback passed to the hint helper, so that helper
			// decides where it sits relative to the hint.
			CHinweisRegiestundenHelper.AddContent(ref m_HinweisRegiestunden,Parent,m_Parent.m_BautagebuchDoc,() =>
			{
				Parent.Children.Add(m_Editor);
			});
		}

		protected virtual void AddEditAndDeleteShortcut()
		{
			if (m_Parent.KannEditieren() && m_OriginalItem!=null)
			{
				AddShortcutImageButton("ic_edit.png",OnEdit);
				AddShortcutImageButton("trash.png",OnDelete);
			}
		}

		protected override void AddShortcutMenueEintraege()
		{
			base.AddShortcutMenueEintraege();

			AddEditAndDeleteShortcut();
		}

		void OnEdit()
		{
			StartNewPage(new CBautagebuchNotizEdit(m_Parent,m_OriginalItem),true);
			// The show page is removed after the edit page is pushed, so closing the editor
			// returns to the page before this one.
			Navigation.RemovePage(this);
		}

		async void OnDelete()
		{
			// The index is looked up in m_Notizen but used to remove from the list returned by
			// GetNotizen(). An item that is no longer in m_Notizen makes the method return without
			// asking.
			int Index=m_Parent.m_Notizen.IndexOf(m_OriginalItem);
			if (Index<0)
			{
				return;
			}

			if (!await DisplayAlert("Information","Wirklich diesen Eintrag löschen?","Ja","Nein"))
			{
				return;
			}

			m_Parent.GetNotizen().GetList().RemoveAt(Index);
			m_Parent.m_BautagebuchDoc.SetModified(true);

			await CloseNow();
		}
	}

	// bearbeiten einer Notiz

	class CBautagebuchNotizEdit:CBautagebuchNotizShow
	{
		internal PageOkCancelHelper m_OkCancelHelper;

		internal CBautagebuchNotizEdit(CBautagebuchNotizBaseView _Parent,CNotizItem _Item):
			base(_Parent,_Item)
		{
			// OK runs OnUpdateData, and every text change marks the helper as modified.
			m_OkCancelHelper=new PageOkCancelHelper(this,OnUpdateData);
			m_Editor.TextChanged+=(object o, TextChangedEventArgs e) =>
			{
				m_OkCancelHelper.SetModified(true);
			};
		}

		protected override void AddEditAndDeleteShortcut()
        {
		}

		protected override bool IsReadOnly()
		{
			return false;
		}

		protected Task<CSuccessResult> OnUpdateData()
		{
			string Neu=m_Editor.Text;
			// A null or empty text returns a failure result and saves nothing.
			if (string.IsNullOrEmpty(Neu))
			{
				return Task.FromResult(CSuccessResult.Fehler("Bitte Notiz eingeben"));
			}

			if (m_OriginalItem!=null)
			{
				List<string> L=m_Parent.GetNotizen().GetList();
				int PosInListe=m_Parent.m_Notizen.IndexOf(m_OriginalItem);

				// The note is overwritten only if its stored document index is in range, the
				// document string at that index still equals the original text, and the item is
				// still in m_Notizen. For example, index 3 in a list of 3 fails the range check
				// and reaches the assert without saving.
				if (m_OriginalItem.m_IndexInDocList>=0 && m_OriginalItem.m_IndexInDocList<L.Count
					&& L[m_OriginalItem.m_IndexInDocList].CompareTo(m_OriginalItem.m_Notiz)==0
					&& PosInListe>=0)
				{
					m_OriginalItem.m_Notiz=Neu;
					m_Parent.m_BautagebuchDoc.SetModified(true);
					L[m_OriginalItem.m_IndexInDocList]=Neu;
				}
				else
				{
					CObject.ASSERT(false);
				}
			}
			else
			{
				// neu
				m_Parent.GetNotizen().GetList().Add(Neu);
				m_Parent.m_BautagebuchDoc.SetModified(true);
			}

			return Task.FromResult(CSuccessResult.OK(null));
		}

		public override string GetPageSubTitle()
		{
			return "Notiz";
		}
	}
}
