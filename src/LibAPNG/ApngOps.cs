/*
 * APNG blend and dispose codes; the values match the byte values in the APNG frame-control chunk.
 */
namespace LibAPNG
{
    public enum BlendOps
    {
        APNGBlendOpSource = 0,
        APNGBlendOpOver = 1
    }

    public enum DisposeOps
    {
        APNGDisposeOpNone = 0,
        APNGDisposeOpBackground = 1,
        APNGDisposeOpPrevious = 2
    }
}
