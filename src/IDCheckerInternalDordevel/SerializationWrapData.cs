/*
 * Serializable container for an app's bundle, platform and ad or analytics identifiers, exposed as
 * public fields.
 */
using System;

namespace IDCheckerInternalDordevel
{
    [Serializable]
    public struct SerializationWrapData
    {
        public String bundle;
        public String platformName;
        public String wazzappAdsToken;
        public String flurryId;
        public String[] admobUnits;
        public String unityAdsUnits;
    }
}
