namespace GoogleMobileAds.Api
{
    /// <summary>
    /// AdPosition enum, sets the location where a banner view is on screen.  
    /// Starting with IOS7, the banner will be clipped if part of it is off the screen.
    /// This mean using TopLeft and then sliding the banner up a little would cause it to not appear.
    /// </summary>
    public enum AdPosition
    {
        /// <summary>
        /// The numbers are set explicitly, so reordering the names keeps their values.
        /// </summary>
        Top = 0,
        Bottom = 1,
        TopLeft = 2,
        TopRight = 3,
        BottomLeft = 4,
        BottomRight = 5,
    }
}
