using System;

namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Event args passed in a custom native callback.
    /// </summary>
    public class CustomNativeEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets the native ad.
        /// </summary>
        /// <value>The native ad.</value>
        public CustomNativeTemplateAd nativeAd { get; set; }
    }
}
