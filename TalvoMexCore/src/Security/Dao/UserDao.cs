/*
 * Data access for the SQLite USER table. Each method opens its own DBTransactionScope, works on
 * the connection from GetConnection and calls Complete on the scope. The methods test whether a
 * row exists by primary key, delete every row, set one user's status, filter by id, email and
 * username, and walk a two-level ParentId hierarchy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TalvoMex.Core.Security.Contract.Dto;
using TalvoMex.Core.Security.Dao.Contract;
using TalvoMex.Core.Security.Dao.Contract.DataObject;
using Calnetro.Core.CommonBusiness.Dao;
using Calnetro.Core.Core.Cross.Db;

namespace TalvoMex.Core.Security.Dao
{
    public class UserDao : BaseDao<User>, IUserDao
    {
        /// <summary>
        /// Find looks Id up by primary key and yields null when there is no row, so this returns
        /// true only for an entity that has not been stored.
        /// </summary>
        public override bool IsTransient(User entity)
        {
            using (var ts = new DBTransactionScope())
            {
               
                var existing = GetConnection().Find<User>(entity.Id);
                ts.Complete();
                return Equals(existing, null);
            }
        }

        /// <summary>
        /// Deletes all the users.
        /// </summary>
        public virtual void Delete()
        {
            using (var ts = new DBTransactionScope())
            {
                // No filter is applied: every user row is removed.
                GetConnection().DeleteAll<User>();
                ts.Complete();
            }
        }
        /// <summary>
        /// Updates the status of user.
        /// </summary>
        /// <param name="id">The id of user.</param>
        /// <param name="state">U state of user.</param>
        public virtual bool UpdateStatus(string id, int state)
        {
            using (var ts = new DBTransactionScope())
            {
                // Execute returns the count of affected rows, bound to the ? placeholders in order
                // (state, then id). An unknown id gives 0 and returns false.
                var updated = GetConnection().Execute("update USER set Status = ? where Id = ?", state, id)>0;
                ts.Complete();
                return updated;
            }
        }

        /// <summary>
        /// Searches the specified uid.
        /// </summary>
        /// <param name="uid">The uid.</param>
        /// <param name="email">The email.</param>
        /// <param name="username">The username.</param>
        public List<User> Search(Guid? uid, string email, string username)
        {
            using (var ts = new DBTransactionScope())
            {
                var query = GetConnection().Table<User>();
                // A null uid and Guid.Empty both skip the id filter; any other Guid is compared in
                // the string form that Id stores.
                if (uid.HasValue && uid.Value != Guid.Empty)
                {
                    var id = uid.Value.ToString();
                    query = query.Where(x => x.Id == id);
                }
                if(!string.IsNullOrEmpty(email)) query = query.Where(x => x.Email.ToLower() == email.ToLower());
                if (!string.IsNullOrEmpty(username)) query = query.Where(x => x.Username.ToLower() == username.ToLower());
                ts.Complete();

                // The query runs only here, when ToList enumerates it.
                return query.ToList();
            }
        }

        /// <summary>
        /// Search Users for listing
        /// </summary>
        /// <param name="parent">UserDto as parent</param>
        /// <returns>List of users</returns>
        public List<User> SearchUsers(Guid tenantId, UserDto parent)
        {
            using (var ts = new DBTransactionScope())
            {
                var query = GetConnection().Table<User>();
                // The whole table is loaded into memory, and the hierarchy below is filtered with
                // LINQ instead of SQL.
                var users = query.ToList();
                // Direct children are the rows whose ParentId equals parent.Id as a string; a null
                // parent throws here.
                var submerchants = users.Where(x => x.ParentId == parent.Id.ToString()).ToList();
                var p2pUsers = new List<User>();
                // Each child is followed by its own children, two levels only: with A under P, B
                // under A and C under B, the result for P holds A and B but not C.
                foreach (var submerchant in submerchants)
                {
                    p2pUsers.Add(submerchant);
                    var submerchantUsers = users.Where(x => x.ParentId == submerchant.Id).ToList();
                    foreach (var user in submerchantUsers)
                    {
                        p2pUsers.Add(user);
                    }
                }
                // The final sort by Name discards the parent-then-children grouping built above.
                p2pUsers = p2pUsers.OrderBy(x => x.Name).ToList();
                ts.Complete();
                return p2pUsers;
            }
        }
    }
}
