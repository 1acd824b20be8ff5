/*
 * A scroll view that keeps its children from taking focus through it. Focus search finds nothing
 * inside it, and requests to focus a descendant report success without focusing any child. This
 * stops ScrollView from moving focus, and with it the scroll position, to a child.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;
using System;
using Android.Runtime;

namespace Calnetro.Droid.Controls
{
    public class NoFocusScrollView : ScrollView
    {
        /// <summary>
        /// Used by the Xamarin runtime when it wraps an existing Java instance of this view.
        /// </summary>
        public NoFocusScrollView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {

        }

        public NoFocusScrollView(Context context) : base(context)
        {
        }

        public NoFocusScrollView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public NoFocusScrollView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        public NoFocusScrollView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
        }

        /// <summary>
        /// Returning an empty list for every direction makes keyboard and D-pad focus search skip
        /// all children of this view.
        /// </summary>
        public override IList<View> GetFocusables(FocusSearchDirection direction)
        {
            return new List<View>();
        }

        /// <summary>
        /// Returning true reports that a descendant took focus when none did, so the base logic
        /// that picks and focuses a child never runs.
        /// </summary>
        protected override bool OnRequestFocusInDescendants(int direction, Rect previouslyFocusedRect)
        {
            return true;
        }
    }
}
