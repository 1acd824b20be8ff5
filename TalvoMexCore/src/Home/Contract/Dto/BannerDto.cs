/*
 * Carries one banner's display data: title, description, Sorder, image URL, type, status and the
 * link fields LinkType, LinkId and LinkUrl. It holds no logic, and every member is a plain
 * settable auto-property.
 */
using System;
using Calnetro.Core.CommonBusiness.Dto;

namespace TalvoMex.Core.Home.Contract.Dto
{
	public class BannerDto
	{
		#region properties

		public long Id
		{
			get;
			set;
		}

		public string Title
		{
			get;
			set;
		}

		public string Description
		{
			get;
			set;
		}

		public int Sorder
		{
			get;
			set;
		}

		public string BannerUrl
		{
			get;
			set;
		}

		public BannerType Type
		{
			get;
			set;
		}

		public BannerLinkType LinkType {
			get;
			set;
		}

		public int LinkId {
			get;
			set;
		}

		public string LinkUrl {
			get;
			set;
		}

		public BannerStatus Status {
			get;
			set;
		}
		#endregion
	}
}
