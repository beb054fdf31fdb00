using System;

namespace Providers
{
    /// <summary>
    /// View model of an item delivered by a web provider.
    /// </summary>
    public class WebItemViewModel : ItemViewModel
    {
        public WebItemViewModel(IProvider provider, WebItem item)
            : base(provider, item)
        {
        }

        /// <summary>
        /// Pack URI of the logo the provider shows with its results.
        /// </summary>
        public Uri Logo { get; set; }
    }
}
