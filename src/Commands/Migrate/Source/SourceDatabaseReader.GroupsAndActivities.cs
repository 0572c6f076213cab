/*
 * Lazily reads group templates, group lists and activities from a SQL Server Compact database,
 * each method opening its own connection through OpenConnection and yielding one object per row.
 * Because these are iterators, no query runs until enumeration begins, and the connection stays
 * open until enumeration ends or the enumerator is disposed. Cancellation is checked before
 * queries and between rows.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlServerCe;
using System.Linq;
using System.Threading;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source
{
	public partial class SourceDatabaseReader
	{
		private IEnumerable<SourceGroup> GetSourceGroups(CancellationToken cancelToken, params string[] names)
		{
			// Each IN-list fragment from CreateSqlConditionValues runs as a separate query on a
			// fresh connection, so results come back fragment by fragment.
			foreach (string sqlConditionValue in CreateSqlConditionValues(names))
			{
				string sql = string.Format("SELECT Id,ResourceKey,POSITION,DIRECTORY FROM Template WHERE ResourceKey IN {0}", sqlConditionValue);
				using (SqlCeConnection cnn = OpenConnection(cancelToken))
				{
					foreach (object[] item in cnn.ExecuteQuery(sql))
					{
						string resourceKey = (string)item[1];
						// A null or empty directory leaves Directory null instead of building a
						// prefix.
						string directory = (string)item[3];
						yield return new SourceGroup
						{
							ResourceId = (byte[])item[0],
							ResourceKey = resourceKey,
							Position = (int)item[2],
							Directory = (string.IsNullOrEmpty(directory) ? null : OdbcPrefix.Construct(directory))
						};
					}
				}
			}
		}
		private IEnumerable<SourceGroupList> GetSourceGroupLists(CancellationToken cancelToken, params int[] ids)
		{
			using (IDisposable disposable = Profiler.Step("GetSourceGroupLists", null))
			using (SqlCeConnection connection = OpenConnection(cancelToken))
			{
				cancelToken.ThrowIfCancellationRequested();
				string sql = "SELECT ID,RESOURCE_TYPE,ALWAYS_SHOW_CREATE_BUTTON FROM RESOURCE WHERE RESOURCE_TYPE IN (" + string.Join(",", ids) + ")";
				// Maps each RESOURCE_TYPE to its resource IDs; rows (5,1), (7,1) and (9,2) as (id,
				// type) give {1: [5,7], 2: [9]}.
				Dictionary<int, int[]> groupMap = (from t in connection.ExecuteQuery(sql)
				select new
				{
					id = (int)t[0],
					type = (int)t[1],
					showCreateButton = (int)t[2]
				} into t
				group t by t.type).ToDictionary(g => g.Key, g => (from t in g select t.id).ToArray());
				cancelToken.ThrowIfCancellationRequested();
				string sql2 = "SELECT\r\n\t\tB.ID,\r\n\t\tA.RESOURCE_KEY,\r\n\t\tA.ALLOW_DELETING,\r\n\t\tA.RESOURCE_TYPE,\r\n\t\tA.SHOW_CATEGORY_BUTTON,\r\n\t\tA.STATUS\r\n\t\tFROM RESOURCE AS A JOIN RESOURCE_RELATIONS AS B ON A.ID = B.CHILD WHERE RESOURCE_TYPE IN (" + string.Join(",", ids) + ")";
				foreach (object[] row in connection.ExecuteQuery(sql2))
				{
					cancelToken.ThrowIfCancellationRequested();
					// Each joined row passed the same RESOURCE_TYPE filter as the first query, so
					// its type has an entry in groupMap.
					yield return new SourceGroupList(Convert.ToInt32(row[0]), Convert.ToDateTime(row[1]), Convert.ToInt64(row[2]), groupMap[Convert.ToInt32(row[3])]);
				}
			}
		}
		private IEnumerable<SourceActivity> GetActivities(CancellationToken cancelToken, int groupId)
		{
			using (SqlCeConnection connection = OpenConnection(cancelToken))
			{
				cancelToken.ThrowIfCancellationRequested();
				string sql = "SELECT ID,COLOR,TEMPLATE,NAME,EXTENSION,ACTIVE,PRIVATE,MODIFIED,FIRST_TIME_STAMP,LAST_TIME_STAMP FROM ACTIVITY" + string.Format(" WHERE GROUP_ID = {0}", groupId);
				IDisposable command = Profiler.Step("GetActivities", null);
				try
				{
					foreach (object[] row in connection.ExecuteQuery(sql))
					{
						// Ending the profiler step at the first row means it times only the query
						// up to its first result; the finally block ends it when there are no rows
						// or enumeration stops early.
						command?.Dispose();
						command = null;
						cancelToken.ThrowIfCancellationRequested();
						yield return new SourceActivity(
							Convert.ToInt32(row[0]),
							Convert.ToString(row[1], null),
							Convert.ToInt64(row[2]),
							Convert.ToInt64(row[3]),
							ToDateTimeOffset(Convert.ToInt64(row[4]), Convert.ToInt64(row[5])),
							ToDateTimeOffset(Convert.ToInt64(row[6]), Convert.ToInt64(row[7])),
							Convert.ToString(row[8], null));
					}
				}
				finally
				{
					command?.Dispose();
				}
			}
		}
	}
}
