// 替身：代替 SQL Server 的 ADO.NET 提供程序工厂，实际工作交给 Mono 的 SQLite 提供程序（Mono.Data.Sqlite）。
using System.Data.Common;

namespace SqlServerStandIn
{
    /// <summary>
    /// SQL Server替身的提供程序工厂，在程序配置的DbProviderFactories中注册
    /// </summary>
    public sealed class SqlServerStandInFactory : DbProviderFactory
    {
        public static readonly SqlServerStandInFactory Instance = new SqlServerStandInFactory();

        internal static readonly DbProviderFactory Sqlite = DbProviderFactories.GetFactory("Mono.Data.Sqlite");

        public override DbConnection CreateConnection()
        {
            return new StandInConnection();
        }
    }
}
