/*
 * Two fragment bases, one generic and one not, that retain their instance across configuration
 * changes and dispose a disposable view model when the fragment is destroyed.
 */
using System;
using Android.OS;
using Android.Text;
using TalvoMex.Droid.Utilities;
using MvvmCross.Core.ViewModels;
using MvvmCross.Droid.Support.V4;
namespace TalvoMex.Droid.Views.Common
{

    public class BaseFragment<T> : MvxFragment<T> where T : class, IMvxViewModel
    {
        public BaseFragment()
        {
            // Because the instance is retained, OnDestroy is not called on rotation, so disposal
            // happens only when the fragment really goes.
            RetainInstance = true;
        }
        public override void OnDestroy()
        {
            base.OnDestroy();
            (ViewModel as IDisposable)?.Dispose();
        }
    }
    public class BaseFragment : MvxFragment
    {
        public BaseFragment()
        {
            RetainInstance = true;
        }
        public override void OnDestroy()
        {
            base.OnDestroy();
            (ViewModel as IDisposable)?.Dispose();
        }
    }
}
