/*
 * Holds the image address passed in at navigation and exposes it as a bindable property. Init
 * copies the url parameter into ImageUrl, whose setter raises the change notification the view
 * listens for.
 */
using System;
using TalvoMex.Core.ViewModels.Login;
using TalvoMex.Core.Security.Contract.Dto;
using TalvoMex.Core.Security.Contract;
using Calnetro.Core.Core;
using MvvmCross.Core.ViewModels;
using Calnetro.Core.CommonBusiness;
using Realms;
using MvvmCross.Plugins.JsonLocalization;
using TalvoMex.Core.ViewModels.Common;
using TalvoMex.Core.Common;
using TalvoMex.Core.Course.Contract.Dto;
using TalvoMex.Core.Course.Contract;
using Calnetro.Core.ExceptionHandling;
using Calnetro.Core.Messages;
using TalvoMex.Core.Forms.Contract;
using TalvoMex.Core.Forms.Contract.Dto;
using System.Net.NetworkInformation;
using TalvoMex.Core.ViewModels.Home;

namespace TalvoMex.Core.ViewModels.Report
{
    public class ImageViewModel : BaseViewModel
    {
        String _imageUrl;

        /// <summary>
        /// The value is stored exactly as given, with no check here for null or empty.
        /// </summary>
        public void Init(string url)
        {
            ImageUrl = url;
        }

        public String ImageUrl
        {
            get
            {
                return _imageUrl;
            }
            set
            {
                _imageUrl = value;
                RaisePropertyChanged(() => ImageUrl);
            }
        }
    }
}
