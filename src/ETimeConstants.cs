namespace JALSAVIO.Constants
{
    /// <summary>
    /// The formats of ShareElement.DateTimeToStr: 0 date only, 1 standard, other with milliseconds.
    /// </summary>
    public enum ETimeConstants
    {
        TimeTypeYMD = 0,
        TimeTypeStandard = 1,
        TimeTypeMS = 2
    }
}
