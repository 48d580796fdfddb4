/*
 * Declares two change-notification delegates, one carrying a selected index, and an options enum.
 */
namespace TELLEVIK
{
    public delegate void SampleOptionChangedDelegate();

    public delegate void SampleParamChangedDelegate(int nselectedIndex);

    public enum SampleMetadataOptions
    {
        None,

        SampleOption
    }
}
