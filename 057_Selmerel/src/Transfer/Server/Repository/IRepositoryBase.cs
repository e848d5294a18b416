/*
 * Generic asynchronous repository over IEntity types. Because IEntity exposes a Guid Id, GetAsync
 * and DeleteAsync take a Guid. Every operation returns a Response, and the write operations return
 * Response<bool>.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.Transfer.Server.Chat;

namespace Selmerel.Transfer.Server.Repository
{
    public interface IRepositoryBase<T> where T : IEntity
    {
        Task<Response<T>> GetAsync(Guid id);
        Task<Response<IEnumerable<T>>> GetAllAsync();
        Task<Response<IEnumerable<T>>> GetAllByUserIdAsync(string userId);
        Task<Response<T>> GetBySessionIdAsync(Guid sessionId);
        Task<Response<bool>> AddAsync(T entity);
        Task<Response<bool>> UpdateAsync(T entity);
        Task<Response<bool>> DeleteAsync(Guid id);
        Task<Response<bool>> SaveAsync(T entity);
    }
}
