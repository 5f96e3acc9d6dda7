/*
 * Shows one internal mail photo as a zoomable, tappable image whose bytes come from a stored file
 * or from Base64 text. The constructor installs a PageShowImagesHelper, which calls back into
 * GetImage and GetUeberschriftLabel here. A tap runs DoActionNow, which plays the press feedback
 * and then executes the bindable Command with CommandParameter.
 */
using PelbeRen.InterneMail.Pages;
using ObbeNex.AcrIOReplacement;
using ObbeNex.Base;
using ObbeNex.Controls;
using System;
using System.IO;
using System.Windows.Input;
using Xamarin.Forms;

namespace PelbeRen.InterneMail.Base
{
  public class PreviewInterneMailFotoImage : ImageWithZoom
  {
    public static readonly BindableProperty CommandProperty = BindableProperty.Create("Command", typeof(ICommand), typeof(Xamarin.Forms.ImageButton), null);
    public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create("CommandParameter", typeof(object), typeof(Xamarin.Forms.ImageButton), null);
    public static readonly BindableProperty ImageFilenameProperty = BindableProperty.Create("ImageFilename", typeof(string), typeof(PreviewInterneMailFotoImage), null);
    public static readonly BindableProperty ImageBase64ContentProperty = BindableProperty.Create("ImageBase64Content", typeof(string), typeof(PreviewInterneMailFotoImage), null);

    private CTabHeaderCtrlItem_iMailFotos m_Parent;

    public string ImageFilename
    {
      get { return (string)GetValue(ImageFilenameProperty); }
      set { SetValue(ImageFilenameProperty, value); }
    }

    public string ImageBase64Content
    {
      get { return (string)GetValue(ImageBase64ContentProperty); }
      set { SetValue(ImageBase64ContentProperty, value); }
    }

    public PreviewInterneMailFotoImage(CTabHeaderCtrlItem_iMailFotos _Parent)
      : base(null)
    {
      m_Parent = _Parent;
      // The helper is set after base(null) because it needs this instance to forward image and
      // label requests.
      SetParent(new PageShowImagesHelper(this));
      HorizontalOptions = LayoutOptions.Center;
      VerticalOptions = LayoutOptions.Center;
      TapGestureRecognizer tg = new TapGestureRecognizer();
      // TransitionCommand builds a new Command on every read; it is read once here, so the
      // recognizer keeps that single instance.
      tg.Command = TransitionCommand;
      GestureRecognizers.Add(tg);
    }

    /// <summary>
    /// Reaches the label through the tab item's own m_Parent, so both must be set before the label
    /// is requested.
    /// </summary>
    public Label GetUeberschriftLabel() => m_Parent.m_Parent.GetUeberschriftLabel();

    /// <summary>
    /// A non-empty file name takes precedence, and the Base64 text is used only when no file name
    /// is set. When both are empty, the method returns null.
    /// </summary>
    public Stream GetImage()
    {
      string fn = ImageFilename;
      if (!string.IsNullOrEmpty(fn))
        return MFFSFileSystem.GetFile(fn).OpenRead();
      string data = ImageBase64Content;
      if (!string.IsNullOrEmpty(data))
      {
        // Text that is not valid Base64 makes FromBase64String throw; the empty catch turns that
        // into a null return.
        try
        {
          return new MemoryStream(System.Convert.FromBase64String(data));
        }
        catch (Exception)
        {
        }
      }
      return null;
    }

    public ICommand Command
    {
      get { return (ICommand)GetValue(CommandProperty); }
      set { SetValue(CommandProperty, value); }
    }

    public object CommandParameter
    {
      get { return GetValue(CommandParameterProperty); }
      set { SetValue(CommandParameterProperty, value); }
    }

    /// <summary>
    /// If no Command is bound, a tap does nothing. Otherwise the press feedback is awaited before
    /// the command runs.
    /// </summary>
    public async void DoActionNow()
    {
      if (Command != null)
      {
        await CCommon.ShowPress(this);
        Command.Execute(CommandParameter);
      }
    }

    private ICommand TransitionCommand => new Command(() =>
    {
      DoActionNow();
    });
  }
}
