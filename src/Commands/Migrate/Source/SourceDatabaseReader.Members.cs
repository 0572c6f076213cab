/*
 * Supplies shared pieces of the partial SourceDatabaseReader: three Read methods that only build
 * enumerator objects, connection helpers that all go to OpenConnection, thin wrappers over
 * converters and logging, and an SQL IN-list builder. The nested enumerators keep their progress
 * in a state integer. The value -2 means created but not yet handed out, GetEnumerator moves it to
 * 0, and release steps move it outward through -4 and -3 as resources are let go. Dispose uses
 * that state to release only what is still held.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlServerCe;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Server;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source.TagSource;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source
{
    // Members the other SourceDatabaseReader pieces call under their own names.
    public partial class SourceDatabaseReader
    {
        /// <summary>
        /// Nothing is read here; the returned enumerator starts in state -2 and carries this reader
        /// and the token.
        /// </summary>
        public IEnumerable<SourceTagSourceInstanceDocument> ReadTagSourceInstanceDocuments(CancellationToken cancellationToken) =>
            new SourceTagInstanceDocumentEnumerator(-2) { Owner = this, RequestCancelToken = cancellationToken };

        public IEnumerable<SourceTagSourceInstanceCacheDocument> ReadTagSourceInstanceCacheDocuments(CancellationToken cancellationToken) =>
            new SourceTagInstanceCacheDocumentEnumerator(-2) { Reader = this, Token = cancellationToken };

        public IEnumerable<SourceServer> ReadServers(CancellationToken cancellationToken) =>
            new SourceServerEnumerator(-2) { Owner = this, Token = cancellationToken };

        /// <summary>
        /// GetConnection, OpenDatabase and CreateConnection are three names for the same
        /// OpenConnection call.
        /// </summary>
        internal SqlCeConnection GetConnection(CancellationToken cancellationToken) => OpenConnection(cancellationToken);

        private SqlCeConnection OpenDatabase(CancellationToken cancellationToken) => OpenConnection(cancellationToken);

        private SqlCeConnection CreateConnection(CancellationToken cancellationToken) => OpenConnection(cancellationToken);

        private static IDisposable BeginScope(string name, object data) => Logger.BeginScope(name, data);

        private static int ToInt32(object value) => ValueConverter.ToInt32(value);

        private static string ToNullable(object value, string defaultValue) => NullableConverter.AsString(value, defaultValue);

        /// <summary>
        /// A value that converts to no date becomes default(DateTime), which is DateTime.MinValue,
        /// not null.
        /// </summary>
        private static DateTime ToDateTime(object value) => ValueConverter.ToNullableDateTime(value) ?? default(DateTime);

        private static long ToInt64(object value) => LongValueReader.ToInt64(value);

        // "('a','b',…)" lists for "… IN {0}", at most 100 values each.
        private static IEnumerable<string> CreateSqlConditionValues(string[] values)
        {
            // Steps by 100 so that each list holds at most 100 values: 250 values give lists of
            // 100, 100 and 50, and an empty array yields no list at all.
            for (int index = 0; index < values.Length; index += 100)
            {
                // Each value is put in single quotes with any inner single quote doubled, so
                // O'Brien becomes 'O''Brien', and a null value becomes ''.
                yield return "(" + string.Join(",", values.Skip(index).Take(100).Select(v => "'" + (v ?? string.Empty).Replace("'", "''") + "'")) + ")";
            }
        }

        // A UTC instant in ticks and the local time in ticks; the difference is the offset.
        private static DateTimeOffset ToDateTimeOffset(long utcTicks, long localTicks) =>
            new DateTimeOffset(localTicks, TimeSpan.FromMinutes(Math.Round(TimeSpan.FromTicks(localTicks - utcTicks).TotalMinutes)));

        internal sealed partial class SourceTagInstanceDocumentEnumerator
        {
            private int state;
            private SourceTagSourceInstanceDocument current;
            private int initialThreadId;
            public SourceDatabaseReader Owner;
            private CancellationToken cancelToken;
            public CancellationToken RequestCancelToken;
            private IDisposable disposable;
            private SqlCeConnection connection;
            private IEnumerator<object[]> rowEnumerator;

            [DebuggerHidden]
            public SourceTagInstanceDocumentEnumerator(int initialState)
            {
                state = initialState;
                // Recorded so the enumerator can tell whether it is asked for by the thread that
                // created it.
                initialThreadId = Environment.CurrentManagedThreadId;
            }

            [DebuggerHidden]
            void IDisposable.Dispose()
            {
                int currentState = state;
                // States -5 and 1 hold the row enumerator, the connection and the disposable; -4
                // holds the connection and the disposable; -3 holds only the disposable; any other
                // state, such as -2 or 0, releases nothing.
                if (currentState == -5 || currentState == -4 || currentState == -3 || currentState == 1)
                {
                    // The nested finally blocks make sure each outer resource is released even
                    // when releasing an inner one throws.
                    try
                    {
                        if (currentState == -5 || currentState == -4 || currentState == 1)
                        {
                            try
                            {
                                if (currentState == -5 || currentState == 1)
                                {
                                    ReleaseRowEnumerator();
                                }
                            }
                            finally
                            {
                                ReleaseConnection();
                            }
                        }
                    }
                    finally
                    {
                        ReleaseDisposable();
                    }
                }
            }
        }

        internal sealed partial class SourceServerEnumerator
        {
            SourceServer IEnumerator<SourceServer>.Current
            {
                [DebuggerHidden]
                get
                {
                    return current;
                }
            }

            [DebuggerHidden]
            void IEnumerator.Reset()
            {
                // Restarting is unsupported; call GetEnumerator or the Read method again for a
                // fresh pass.
                throw new NotSupportedException();
            }

            object IEnumerator.Current
            {
                [DebuggerHidden]
                get
                {
                    return current;
                }
            }

            [DebuggerHidden]
            IEnumerator<SourceServer> IEnumerable<SourceServer>.GetEnumerator()
            {
                SourceServerEnumerator enumerator;
                // Only the first request, made from the thread in threadId while still in state
                // -2, reuses this object. Any other request gets a new enumerator in state 0 with
                // the same Owner, so two foreach loops never share a position.
                if (state == -2 && threadId == Environment.CurrentManagedThreadId)
                {
                    state = 0;
                    enumerator = this;
                }
                else
                {
                    enumerator = new SourceServerEnumerator(0);
                    enumerator.Owner = Owner;
                }
                // Copied on both paths, so the returned enumerator always carries this object's
                // Token.
                enumerator.cancelToken = Token;
                return enumerator;
            }

            [DebuggerHidden]
            IEnumerator IEnumerable.GetEnumerator()
            {
                return ((IEnumerable<SourceServer>)this).GetEnumerator();
            }

            private void ReleaseRowEnumerator()
            {
                // Moves to -4 before disposing, so a later Dispose skips the row enumerator and
                // releases only the connection and the disposable.
                state = -4;
                if (rowEnumerator != null)
                {
                    rowEnumerator.Dispose();
                }
            }

            private void ReleaseConnection()
            {
                // Moves to -3 before disposing, leaving only the disposable for Dispose to
                // release.
                state = -3;
                if (connection != null)
                {
                    connection.Dispose();
                }
            }
        }
    }
}
