using System.Collections.Generic;
using System.Threading.Tasks;
using ObbeNex.Base;
using ObbeNex.Pages;

namespace ObbeNex.Foto
{
    /// <summary>A page that takes a series of photos: it receives the photos taken.</summary>
    public interface ISerienaufnahme
    {
        PageBaseWithProgress GetMainParent();
        Task AddImagesFromFiles(List<CRelPath> RelPathArray);
    }

    /// <summary>A page that receives photos chosen from the gallery, one call per photo.</summary>
    public interface ISelectFromFotoGallery
    {
        void AddFromFotoGallery(CRelPath RelPath);
    }
}
