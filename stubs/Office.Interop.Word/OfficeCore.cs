// Stand-in for the shared Office enumerations (Microsoft.Office.Core), which no package registry
// serves: only the values the Word report builder passes, with the values of the Office type library.
namespace Microsoft.Office.Core
{
    public enum MsoTriState
    {
        msoTrue = -1,
        msoFalse = 0
    }

    public enum MsoTextOrientation
    {
        msoTextOrientationHorizontal = 1
    }

    public enum MsoVerticalAnchor
    {
        msoAnchorMiddle = 3
    }

    public enum MsoScaleFrom
    {
        msoScaleFromTopLeft = 0
    }
}
