using PelbeRen.BstPlaner.DocView;

namespace PelbeRen.BstPlaner.BstPlanerWidget
{
    /// <summary>
    /// What a start from the planner widget hands to the planner view: once the list is filled the
    /// view calls BehandleBstPlanerStart, e.g. to go to the tapped job.
    /// </summary>
    public interface IBstPlanerWidgetStartApplicationWithData
    {
        void BehandleBstPlanerStart(CBstPlanerView View);
    }
}
