using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using ObbeNex.Pages;

namespace ObbeNex.Base
{
    /// <summary>One choice of an option menu: its text and what it does.</summary>
    public class CAction
    {
        public ICommand m_Command;
        public string m_Text;

        public CAction(ICommand _Command, string _Text)
        {
            m_Command = _Command;
            m_Text = _Text;
        }

        /// <summary>Runs the command with Parameter as its command parameter.</summary>
        public void DoAction(object Parameter = null)
        {
            if (m_Command != null && m_Command.CanExecute(Parameter))
                m_Command.Execute(Parameter);
        }

        /// <summary>Shows the choices as an action sheet; null when cancelled.</summary>
        public static async Task<CAction> SelectAction(List<CAction> Actions, PageBaseWithProgress Parent, string Title)
        {
            string Antwort = await Parent.DisplayActionSheet(Title, "Abbrechen", null, Actions.Select(a => a.m_Text).ToArray());
            return Actions.FirstOrDefault(a => a.m_Text == Antwort);
        }
    }
}
