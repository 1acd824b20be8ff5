/*
 * Realm record listing assessment ids per user, keyed by the user id.
 */
using System.Collections.Generic;
using Realms;

namespace TalvoMex.Core.Forms.RealmObjects
{
    public class UserAssessmentRealm : RealmObject
    {
        [PrimaryKey]
        public string UserId { get; set; }
        /// <summary>
        /// Get-only, as Realm requires for list properties, so change the returned list rather than
        /// assigning a new one.
        /// </summary>
        public IList<string> AssessmentIds { get; }
    }
}
