/*
 * Base activity on MvvmCross's AppCompat activity that sets Calligraphy's default font on
 * creation. Like BaseActivity, it drops text focus and hides the keyboard on touches outside the
 * focused box. It disposes the view model unless a configuration change recreates the activity,
 * and it clears the image memory cache and forces a collection on trim. Unlike BaseActivity, it
 * has no unlock, location, permission or orientation handling, and it does not register with
 * CrossCurrentActivity.
 */
using Android.OS;
using MvvmCross.Core.Views;
using TalvoMex.Core;
using TalvoMex.Droid.Utilities;
using Android.Views;
using Android.Graphics;
using Android.Widget;
using MvvmCross.Droid.Support.V7.AppCompat;
using System;
using MvvmCross.Core.ViewModels;
using Calligraphy;
using FFImageLoading;

namespace TalvoMex.Droid.Views.Common
{
    
    public class DialogActivity<T> : MvxAppCompatActivity<T> where T : class, IMvxViewModel
    {


        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // InitDefault sets a process-wide default. Opening one of these screens replaces the
            // Roboto default that BaseActivity set until a BaseActivity is created again.
            CalligraphyConfig.InitDefault(new CalligraphyConfig.Builder()
                                               .SetDefaultFontPath("Fonts/Montserrat-Regular.ttf")
                                               .SetFontAttrId(Resource.Attribute.fontPath)
                                               .DisablePrivateFactoryInjection()
                                               .Build());
        }



        public override bool DispatchTouchEvent(MotionEvent ev)
        {
            if (ev.Action == MotionEventActions.Down)
            {
                View v = CurrentFocus;
                if (v is EditText)
                {
                    Rect outRect = new Rect();
                    v.GetGlobalVisibleRect(outRect);
                    if (!outRect.Contains((int)ev.RawX, (int)ev.RawY))
                    {
                        v.ClearFocus();
                        Helper.HideKeyboard(v);
                    }
                }
            }
            return base.DispatchTouchEvent(ev);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (!IsChangingConfigurations)
            {
                (ViewModel as IDisposable)?.Dispose();
            }
        }

        public override void OnTrimMemory([Android.Runtime.GeneratedEnum] Android.Content.TrimMemory level)
        {
            ImageService.Instance.InvalidateMemoryCache();
            GC.Collect(GC.MaxGeneration, GCCollectionMode.Forced);
            base.OnTrimMemory(level);
        }


    }

}
