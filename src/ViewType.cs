/*
 * Lists the five internal view kinds, from segment view to loading view.
 */
namespace TELLEVIK
{
    internal enum ViewType
    {
        SegView,
        TableView,
        AnalysisView,
        PreViewView,
        LoadingView
    }
}
