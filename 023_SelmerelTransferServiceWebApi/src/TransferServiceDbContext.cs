/*
 * Entity Framework Core context that maps User, keyed by its Id, and Role with default
 * conventions, after the base model configuration has run.
 */
using Selmerel.Core;
using Microsoft.EntityFrameworkCore;

namespace Selmerel.TransferServiceWebApi
{
    public class TransferServiceDbContext : DbContext
    {
        public TransferServiceDbContext(DbContextOptions<TransferServiceDbContext> options)
            : base(options)
        {
        }

        protected override void OnModelCreating(ModelBuilder builder)
        {
            base.OnModelCreating(builder);

            builder.Entity<Core.User>(b =>
            {
                b.HasKey(u => u.Id);
            });

            builder.Entity<Core.Role>();
        }
    }
}
