using System;
using Android.Views;

namespace TalvoMex.Droid.Views.Common
{
    /// <summary>
    /// Carries drawer callback data: the drawer view, how far it has slid, and the new drawer state
    /// as a raw int.
    /// </summary>
    public class ActionBarDrawerEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets the drawer view.
        /// </summary>
        /// <value>The drawer view.</value>
        public View DrawerView { get; set; }

        /// <summary>
        /// Gets or sets the slide offset.
        /// </summary>
        /// <value>The slide offset.</value>
        public float SlideOffset { get; set; }

        /// <summary>
        /// Gets or sets the new state.
        /// </summary>
        /// <value>The new state.</value>
        public int NewState { get; set; }
    }
}
