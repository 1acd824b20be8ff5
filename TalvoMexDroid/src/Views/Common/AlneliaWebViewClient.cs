/*
 * Shows an optional progress bar while a WebView loads and hides it only when loading really ends,
 * opening every intercepted link in the same WebView. Two flags carry state between callbacks: a
 * URL intercepted before the current load finished marks a redirect, the next OnPageFinished then
 * keeps the bar and clears the mark, and the redirected page's own finish hides it.
 */
using Android.Graphics;
using Android.OS;
using Android.Webkit;
using Android.Widget;
using TalvoMex.Droid.Utilities;
using MvvmCross.Core.ViewModels;
using Calnetro.Core.Core;
using Android.App;
using Android.Views;

namespace TalvoMex.Droid.Views.Common
{
    public class AlneliaWebViewClient : WebViewClient
    {
        /// <summary>
        /// True while no load runs; it starts true, so the first intercepted link is not taken as a
        /// redirect.
        /// </summary>
        bool loadingFinished = true;
        bool redirect = false;
        ProgressBar _pb;

        public AlneliaWebViewClient(ProgressBar pb=null)
        {
            _pb = pb;
        }

        public override void OnPageStarted(WebView view, string url, Bitmap favicon)
        {
            base.OnPageStarted(view, url, favicon);
            loadingFinished = false;
            if(_pb != null)
            {
                _pb.Visibility = ViewStates.Visible;
            }     
        }


        public override void OnReceivedError(WebView view, IWebResourceRequest request, WebResourceError error)
        {
            if (!loadingFinished)
            {
                if (_pb != null)
                {
                    _pb.Visibility = ViewStates.Gone;
                }
                loadingFinished = true;
            }
        }

        public override void OnPageFinished(WebView view, string url)
        {
            // Example: page A is loading and a redirect to B is intercepted. A's finish leaves the
            // bar visible, and B's finish hides it.
            if (!redirect)
            {
                loadingFinished = true;
            }

            if (loadingFinished && !redirect)
            {
                //HIDE LOADING IT HAS FINISHED
                if (_pb != null)
                {
                    _pb.Visibility = ViewStates.Gone;
                }
            }
            else
            {
                redirect = false;
            }

        }

        /// <summary>
        /// Returning true tells the WebView the app handled the URL. The flag is cleared so a
        /// second intercept before this load starts also counts as a redirect.
        /// </summary>
        public override bool ShouldOverrideUrlLoading(WebView view, string url)
        {
            if (!loadingFinished)
            {
                redirect = true;
            }

            loadingFinished = false;
            view.LoadUrl(url);
            return true;
        }

       
    }
}
