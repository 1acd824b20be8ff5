/*
 * Groups a user's permission flags as independent booleans. Each one is a plain auto-property, and
 * nothing links them, so setting SuperAdminPermission or AdminPermission to true changes no other
 * flag. A fresh instance has every flag false, so a permission that is never set reads as not
 * granted.
 */
using System;

    namespace TalvoMex.Core.Security.Contract.Dto
    {
	    public class UserPermissionDto
	    {
		    #region properties

		    public Boolean ManageTenants
		    {
			    get;
			    set;
		    }

		    public Boolean AdminToolLogin
		    {
			    get;
			    set;
		    }

		    public Boolean ManageUsers
		    {
			    get;
			    set;
		    }

		    /// <summary>
		    /// SuperAdminPermission and AdminPermission are separate flags; a caller that checks
		    /// one sees nothing of the other, so a grant meant to cover both must set each.
		    /// </summary>
		    public Boolean SuperAdminPermission
		    {
			    get;
			    set;
		    }

		    public Boolean DashboardPermission
		    {
			    get;
			    set;
		    }

		    public Boolean P2PModuleAccess
		    {
			    get;
			    set;
		    }


		    public Boolean ManageRoles
		    {
			    get;
			    set;
		    }

		    public Boolean ContentRightsPermission
		    {
			    get;
			    set;
		    }

		    public Boolean SignutraCourseRestrictionPermission
		    {
			    get;
			    set;
		    }

		    public Boolean DAMPermissions
		    {
			    get;
			    set;
		    }

		    public Boolean DisplayBanners
		    {
			    get;
			    set;
		    }

		    public Boolean ManageLearningPlan
		    {
			    get;
			    set;
		    }

		    public Boolean ModulesubscriptionPermission
		    {
			    get;
			    set;
		    }

		    public Boolean CommunityModuleACCESS
		    {
			    get;
			    set;
		    }

		    public Boolean AdminPermission
		    {
			    get;
			    set;
		    }

		    public Boolean ViewActivityLog
		    {
			    get;
			    set;
		    }

		    public Boolean ManageGroups
		    {
			    get;
			    set;
		    }

		    public Boolean QuestionBankPermission
		    {
			    get;
			    set;
		    }

		    public Boolean ManageNotifications
		    {
			    get;
			    set;
		    }

		    public Boolean ManageGuestPage
		    {
			    get;
			    set;
		    }

		    #endregion
	    }
    }
