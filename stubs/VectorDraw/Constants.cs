// Stand-in for the third-party CAD library (constants): the enums the program uses, holding every
// spelling the program uses (aliases share a value). Values other than VdConstFill 11/12 carry no meaning
// of the vendor's library.
namespace VectorDraw.Professional.Constants
{
    public enum VdConstDimTextHorRot
    {
        vdDimTextHorAligned = 0,
        Aligned = vdDimTextHorAligned,
        vdDimTextHorHorizontal = 1,
        Horizontal = vdDimTextHorHorizontal,
    }

    public enum VdConstDimTextMovement
    {
        vdDimLineAndText = 0,
        Nearbydimensionline = vdDimLineAndText,
        vdDimText = 1,
        Nearestextlinewithoutleader = vdDimText,
        vdDimLine = 2,
        Nearestextlinewitholeader = vdDimLine,
    }

    public enum VdConstDimTextVerJust
    {
        vdDimTextVerCentered = 0,
        Centered = vdDimTextVerCentered,
        vdDimTextVerAbove = 1,
        Above = vdDimTextVerAbove,
        vdDTextVJUp = vdDimTextVerAbove,
    }

    public enum VdConstDimType
    {
        dim_Aligned = 0,
        dim_Rotated = 1,
        dim_Diameter = 2,
        dim_Angular3P = 3,
    }

    /// <summary>Hatch fill mode; the program relies on 11 = fill with a block and 12 = fill with a named pattern.</summary>
    public enum VdConstFill
    {
        VdFillModeSolid = 1,
        VdFillModeHatchBlock = 11,
    }

    public enum VdConstHorJust
    {
        vdTextLeft = 0,
        vdTextHorLeft = vdTextLeft,
        vdTextCenter = 1,
        vdTextHorMid = vdTextCenter,
        vdTextRight = 2,
        vdTextHorRight = vdTextRight,
        vdTextAlignMentCenter = 3,
        vdTextFit = 4,
    }

    public enum VdConstVerJust
    {
        vdTextBase = 0,
        vdTextVerBottom = 1,
        vdTextVerCenter = 2,
        vdTextVerMid = vdTextVerCenter,
        vdTextTop = 3,
        vdTextVerMedium = 4,
    }
}

namespace VectorDraw.Render
{
    public class grTextStyleExtra
    {
        [System.Flags]
        public enum TextLineFlags
        {
            None = 0,
            Underline = 1,
        }
    }
}
