/*
 * Stand-in for the instrument maker's IXREMEXCalFirstDLL, which cannot be had: the one function
 * the program calls, IXREMEXCalFirst. It finds where a wave starts as the first sample that
 * leaves the level of the wave's leading noise, and reports that one start.
 */
#include <stdlib.h>

#define IXREMEX_MAX_TINUM 10

#ifdef _WIN32
#define IXREMEX_EXPORT __declspec(dllexport)
#define IXREMEX_CALL __cdecl
#else
#define IXREMEX_EXPORT __attribute__((visibility("default")))
#define IXREMEX_CALL
#endif

/* The layout of CCalFirstAlgorithms.IXREMEX_CAL_FIRST_RETPARAM. */
typedef struct
{
    int TINum;
    int TI[IXREMEX_MAX_TINUM];
    float TA[IXREMEX_MAX_TINUM];
    int TAI[IXREMEX_MAX_TINUM];
} IXREMEX_CAL_FIRST_RETPARAM;

/*
 * pData: nDataLen 16-bit samples. The level and the noise are taken from the first sixteenth of
 * the wave (at least 8 samples); the start is the first later sample further from that level
 * than twice the largest noise swing (at least 2 counts). Returns 0 when there is none.
 */
IXREMEX_EXPORT int IXREMEX_CALL IXREMEXCalFirst(const short *pData, int nDataLen, IXREMEX_CAL_FIRST_RETPARAM *retParam)
{
    int nNoise, i;
    double level = 0, noise = 0, threshold;

    if (pData == NULL || retParam == NULL || nDataLen < 16)
        return 0;
    retParam->TINum = 0;
    nNoise = nDataLen / 16 < 8 ? 8 : nDataLen / 16;
    for (i = 0; i < nNoise; i++)
        level += pData[i];
    level /= nNoise;
    for (i = 0; i < nNoise; i++)
    {
        double swing = abs((int)(pData[i] - level));
        if (swing > noise)
            noise = swing;
    }
    threshold = 2 * noise < 2 ? 2 : 2 * noise;
    for (i = nNoise; i < nDataLen; i++)
    {
        if (abs((int)(pData[i] - level)) > threshold)
        {
            retParam->TINum = 1;
            retParam->TI[0] = i;
            retParam->TA[0] = (float)(pData[i] - level);
            retParam->TAI[0] = i;
            return 1;
        }
    }
    return 0;
}
