/*
 * SQLite mapping for the USER table, where ids are stored as strings and Status and Role as
 * integers. ObjectId is not a column and converts Id to and from a Guid.
 */
using SQLite;
using System;
using Calnetro.Core.CommonBusiness.Dao.Contract;

namespace TalvoMex.Core.Security.Dao.Contract.DataObject
{
    
    [Table("USER")]
    public class User : IDataObject
    {
        [PrimaryKey, Column("Id")]
        public string Id { get; set; }


        [Column("Name")]
        public string Name { get; set; }

        [Column("Email")]
        public string Email { get; set; }

        [Column("Username")]
        public string Username { get; set; }

        [Column("Password")]
        public string Password { get; set; }

        [Column("Status")]
        public int Status { get; set; }

        [Column("ParentId")]
        public string ParentId { get; set; }

        [Column("Role")]
        public int Role { get; set; }

        [Column("RoleId")]
        public string RoleId { get; set; }

        [Column("Value")]
        public string Value { get; set; }

        /// <summary>
        /// The getter parses Id, so a null or non-GUID Id throws; the setter stores the Guid's
        /// standard string form back into Id.
        /// </summary>
        [Ignore]
        public Guid ObjectId { get { return new Guid(Id); } set { Id = value.ToString(); } }


    }
}
