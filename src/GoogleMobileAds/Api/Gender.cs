/*
 * Gender values for the ads API, with Unknown first as zero.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Gender enum
    /// </summary>
    public enum Gender
    {
        Unknown,
        Male,
        Female
    }
}
