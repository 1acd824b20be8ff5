/*
 * Holds the display data for one navigation entry: icon name, title, Desc text and a ContentClose
 * flag. The empty constructor leaves every string null and ContentClose false.
 */
using Calnetro.Core.Core.Dto;

namespace TalvoMex.Core.Home.Contract.Dto
{
    public class NavigationDto
    {
        #region Constructor
        public NavigationDto()
        {
        }
        #endregion
        #region Properties
        public string IconName
        {
            get;
            set;
        }
        public string TitleName
        {
            get;
            set;
        }
        public string Desc
        {
            get;
            set;
        }

        public bool ContentClose
        {
            get;
            set;
        }

        #endregion
    }
}
