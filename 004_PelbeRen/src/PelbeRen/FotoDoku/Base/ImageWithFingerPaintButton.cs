/*
 * Turns a zoomable image into a tappable list button that shows one stored picture with its drawn
 * markings. PageShowImagesHelper fills the IPageShowImages role for a single image: GetImage first
 * copies the bound Markierungen into the inherited completedPaths, then opens ImageFilename
 * through MFFSFileSystem. A tap runs DoActionNow, which awaits a press effect before executing the
 * bound Command with CommandParameter.
 */
using System;

using Xamarin.Forms;

using System.Collections.Generic;


using SkiaSharp;
using SkiaSharp.Views.Forms;

using ObbeNex.Base;
using ObbeNex.Controls;

using PelbeRen.FotoDoku.Base;
using PelbeRen.FotoDoku.DataTemplates;
using PelbeRen.FotoDoku.DocView;

using ObbeNex.Pages;

namespace PelbeRen.FotoDoku.Base
{
  /// <summary>
  /// Most IPageShowImages members here are empty or return fixed answers, because only one image is
  /// shown and nothing is edited.
  /// </summary>
  class PageShowImagesHelper : IPageShowImages
  {
    private ImageWithFingerPaintButton m_Parent;
    internal PageShowImagesHelper(ImageWithFingerPaintButton _Parent)
    {
      m_Parent = _Parent;
    }
    public string GetTextLadeBild()
    {
      return "Lade Bild";
    }
    public int GetCurIndex()
    {
      return 0; // because of GetImageCount return 1
    }
    public int GetImageCount()
    {
      return 1; // |if|==1 no change of current image needed
    }
    public System.IO.Stream GetImage()
    {
      // The markings are refreshed on every load so the drawn paths match the current binding. A
      // null file name gives no stream.
      m_Parent.UpdateMarkierungen();
      if(m_Parent.ImageFilename == null)
      {
        return null;
      }
      return ObbeNex.AcrIOReplacement.MFFSFileSystem.GetFile(m_Parent.ImageFilename).OpenRead();
    }
    public Label GetUeberschriftLabel()
    {
      return m_Parent.m_MainParent.GetUeberschriftLabel();
    }
    public void OnZoomChanged()
    {

    }

    public void OnButtonClicked(bool bIncr)
    {
    }

    public void SetModified(bool bModified = true)
    {

    }
    public bool SpecialPaintCanvas(SKPaintSurfaceEventArgs args, ImageWithZoom ParentImage)
    {
      return false;
    }

    public virtual void PostDrawImage(SKPaintSurfaceEventArgs args, ImageWithZoom ParentImage)
    {
    }

    public void PostProcessImage(ref SKImage img)
    {
    }
    public SKPaint GetSKPaintForDrawImage()
    {
      return null;
    }
  }
  public class ImageWithFingerPaintButton : ImageWithZoom
  {
    internal PageBaseWithProgress m_MainParent;
    /// <summary>
    /// The helper needs this, which cannot be passed in the base constructor call, so the base gets
    /// null and SetParent supplies the helper afterwards.
    /// </summary>
    public ImageWithFingerPaintButton(PageBaseWithProgress _Parent) : base(null)
    {
      m_MainParent = _Parent; 
      SetParent(new PageShowImagesHelper(this));

      
      // Each call adds another tap recognizer, so this runs once per instance.
      Initialize();
      HorizontalOptions = LayoutOptions.Center;
      VerticalOptions = LayoutOptions.Center;

    }

    #region A
    public System.Windows.Input.ICommand Command
    {
      get { return (System.Windows.Input.ICommand)GetValue(CommandProperty); }
      set { SetValue(CommandProperty, value); }
    }
    public static readonly BindableProperty CommandProperty =
        BindableProperty.Create("Command", typeof(System.Windows.Input.ICommand), typeof(ImageWithFingerPaintButton), null, BindingMode.TwoWay);

    #endregion A

    public object CommandParameter
    {
      get { return GetValue(CommandParameterProperty); }
      set { SetValue(CommandParameterProperty, value); }
    }

    /// <summary>
    /// The command parameter bindable property.
    /// </summary>
    public static readonly BindableProperty CommandParameterProperty =
        BindableProperty.Create("CommandParameter", typeof(object), typeof(ImageWithFingerPaintButton), null, BindingMode.TwoWay);

    public async void DoActionNow()
    {
      await CCommon.ShowPress(this);
      // Without a bound Command, a tap only shows the press effect.
      if(Command != null)
      {
        Command.Execute(CommandParameter);
      }
    }
    private System.Windows.Input.ICommand TransitionCommand
    {
      get
      {
        // A new Command is built on every read; Initialize reads it once.
        return new Command(
                  () => DoActionNow());
      }
    }

    public void Initialize()
    {
      var OpenAX = new TapGestureRecognizer()
      {
        Command = this.TransitionCommand,
      };
      this.GestureRecognizers.Add(OpenAX);
    }

    #region Markierungen
    public static readonly BindableProperty MarkierungenProperty =
        BindableProperty.Create("Markierungen", typeof(List<CDrawingObjectPath>), typeof(ImageWithFingerPaintButton), null, BindingMode.TwoWay);
    public List<CDrawingObjectPath> Markierungen
    {
      get { return (List<CDrawingObjectPath>)GetValue(MarkierungenProperty); }
      set { SetValue(MarkierungenProperty, value); }
    }

    public static readonly BindableProperty ImageFilenameProperty =
        BindableProperty.Create("ImageFilename", typeof(string), typeof(ImageWithFingerPaintButton), null, BindingMode.TwoWay);
    public string ImageFilename
    {
      get { return (string)GetValue(ImageFilenameProperty); }
      set { SetValue(ImageFilenameProperty, value); }
    }

    internal void UpdateMarkierungen()
    {
      // The list is cleared and refilled under the lock instead of being reassigned, so code that
      // locks on completedPaths keeps working on the same object. Null Markierungen leave it
      // empty.
      lock(completedPaths)
      {
        completedPaths.Clear();
        if(Markierungen != null)
        {
          completedPaths.AddRange(Markierungen);
        }
      }
    }
    #endregion Markierungen
  }
}
