/*
 * Carries one activity log entry between layers: who acted, in which tenant, from which client,
 * what kind of event, how severe, when, and on which object, plus text names of these for display.
 */
using System;
using Calnetro.Core.Core.Dto;

namespace TalvoMex.Core.Activity.Contract.Dto
{                
    public class ActivityLogDto
    {
        public int Id { get; set; }

        public int UserId { get; set; }

        public int? TenantId { get; set; }

        public ClientType ClientType { get; set; }

        public int LogTypeId { get; set; }

        public ActivityLogSeverity Severity { get; set; }

        public System.DateTime CreatedDate { get; set; }

        public string Message { get; set; }

        /// <summary>
        /// ObjectType and ObjectId are both nullable, so an entry does not have to refer to any
        /// object.
        /// </summary>
        public ActivityObjectType? ObjectType { get; set; }

        public int? ObjectId { get; set; }

        //Additional Display Properties
        public string LogTypeName { get; set; }

        public string Username { get; set; }

        public string ObjectTypeName { get; set; }

        public string SeverityName { get; set; }

        public string ClientTypeName { get;  set; }
    }
}
