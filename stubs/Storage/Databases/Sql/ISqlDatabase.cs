// Stands in for the maker's Shared.Storage.Databases.Sql.ISqlDatabase: a database that hands out transactions.
using System.Threading;
using System.Threading.Tasks;

namespace Shared.Storage.Databases.Sql
{
    public interface ISqlDatabase
    {
        Task<IDatabaseTransaction> BeginTransactionAsync(CancellationToken cancellationToken);
    }
}
