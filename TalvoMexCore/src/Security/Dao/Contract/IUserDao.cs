/*
 * Declares the SQLite user-table operations: searches returning User data objects, a status update
 * by string id and int state, a transient check and Delete.
 */
using System;
using System.Collections.Generic;
using TalvoMex.Core.Security.Contract.Dto;
using TalvoMex.Core.Security.Dao.Contract.DataObject;

namespace TalvoMex.Core.Security.Dao.Contract
{
    /// <summary>
    /// Users in the SQLite database, implemented by UserDao.
    /// </summary>
    public interface IUserDao
    {
        bool IsTransient(User entity);

        void Delete();

        bool UpdateStatus(string id, int state);

        List<User> Search(Guid? uid, string email, string username);

        List<User> SearchUsers(Guid tenantId, UserDto parent);
    }
}
