/*
 * Lists token kinds, with AdMob split into banner, interstitial and rewarded entries.
 */
namespace Dordevel.IDChecker
{
    public enum TokenType
    {
        Amplitude,
        AdMob_Banner,
        AdMob_Interstitial,
        AdMob_Rewarded,
        Flurry,
        Unity,
        DordeVel
    }
}
