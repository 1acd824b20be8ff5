/*
 * Describes one notification: its text and content, the object it points at, author, tenant and
 * delivery targets. The constructor creates an empty UserIds list, so ids can be added without a
 * null check, while RegistrationToken starts as a null array.
 */
using System;
using System.Collections.Generic;

namespace TalvoMex.Core.Notification.Contract.Dto
{
    public class NotificationDto
	{
		public NotificationDto ()
		{
            this.UserIds = new List<int> ();
		}
		#region properties

		public int Id {
			get;
			set;
		}

		public string Title {
			get;
			set;
		}

		public string Message {
			get;
			set;
		}

		public string Content {
			get;
			set;
		}

		public int? ContentType {
			get;
			set;

		}
		public string Tag {
			get;
			set;

		}
		public string Sound {
			get;
			set;

		}

		public NotificationObjectType ObjectType {
			get;
			set;

		}

		/// <summary>
		/// ObjectId and ContentType are nullable, so null means not set, unlike TenantId and
		/// AuthorId, which default to zero.
		/// </summary>
		public int? ObjectId {
			get;
			set;

		}

        public DateTime CreatedDate
        {
            get;
            set;
        }

		public int TenantId {
			get;
			set;

		}


		public int AuthorId {
			get;
			set;

		}

		public string DeviceToken {

			get;
			set;
		}

		public string[] RegistrationToken {

			get;
			set;
		}

		public List<Int32> UserIds {
			get;
			set;
		}

		public bool IsWebClient {
			get;
			set;
		}

		public string Code
		{
			get;
			set;

		}

		#endregion
	}
}
