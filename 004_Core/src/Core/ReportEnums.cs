using System;

namespace Core
{
    /// <summary>
    /// Reports progress as a fraction from 0 to 1.
    /// </summary>
    public delegate void PercentCompleteChanged(double percentComplete);

    /// <summary>
    /// Conditions found while the report data was built.
    /// </summary>
    [Flags]
    public enum ReportDataFlags
    {
        NoWrite = 1,
        FewerThan5PointsInSimulatedConcentrationInWaterDuringShowerEvents = 2
    }

    /// <summary>
    /// The abbreviations a report note explains; each set flag adds one entry.
    /// </summary>
    [Flags]
    public enum AbbreviationType
    {
        P = 1 << 0,
        ACH = 1 << 1,
        UsesPerpersonPerday = 1 << 2,
        CmPerHr = 1 << 3,
        Cte = 1 << 4,
        M3 = 1 << 5,
        GPerMol = 1 << 6,
        Hr = 1 << 7,
        HrPerEvent = 1 << 8,
        HrPerDay = 1 << 9,
        Kg = 1 << 10,
        LPerMin = 1 << 11,
        LPerMin_AirBreathed = 1 << 12,
        LPerMin_WaterUsed = 1 << 13,
        L = 1 << 14,
        LPerFlush = 1 << 15,
        LPerLoad = 1 << 16,
        LPerPersonPerDay = 1 << 17,
        UgPerM3 = 1 << 18,
        UgPerKgPerDay = 1 << 19,
        Min = 1 << 20,
        MinPerDay = 1 << 21,
        NA = 1 << 22,
        NC = 1 << 23,
        Ppb = 1 << 24,
        Percent = 1 << 25,
        Rme = 1 << 26,
        Cm2 = 1 << 27,
        Metric = 1 << 28,
        TakeOneShowerPerDay = 1 << 29
    }

    /// <summary>
    /// Where a piece of report content appears: the on-screen report, the Word report, or both.
    /// </summary>
    [Flags]
    public enum DisplayLocation
    {
        Xaml = 1,
        Word = 2
    }

    /// <summary>
    /// How a paragraph or block of a report is laid out.
    /// </summary>
    [Flags]
    public enum TextType
    {
        None = 0,
        LogoImage = 1,
        NoSpaceBefore = 2,
        NoSpaceAfter = 4,
        SpecialTable = 8,
        TableOfContents = 16,
        TextBox = 32
    }

    /// <summary>
    /// The font style of a piece of report text.
    /// </summary>
    [Flags]
    public enum TextFontStyle
    {
        None = 0,
        Bold = 1,
        BoldRed = 2,
        Italic = 4,
        Underline = 8,
        LightBlue = 16,
        MainHeaderFirstLine = 32,
        MainHeaderOtherLine = 64,
        PrimaryHeading = 128,
        SecondaryHeading = 256,
        TertiaryHeading = 512
    }

    public static class TextFontStyleExtensions
    {
        /// <summary>
        /// Whether the style is one of the three heading levels.
        /// </summary>
        public static bool IsHeading(this TextFontStyle fontStyle) => (fontStyle & (TextFontStyle.PrimaryHeading | TextFontStyle.SecondaryHeading | TextFontStyle.TertiaryHeading)) != 0;
    }

    /// <summary>
    /// The marker of a report list.
    /// </summary>
    public enum ListType
    {
        Numbers,
        Bullets
    }

    /// <summary>
    /// The borders and shading of a report table cell.
    /// </summary>
    [Flags]
    public enum CellType
    {
        None = 0,
        Normal = 1,
        Header = 2,
        Subheader = 4,
        SectionEnd = 8,
        HighlightedCell = 16,
        HighlightedSectionEnd = 32
    }
}
