/*
 * Streams rows from the local SQL Server Compact database as typed records: tag-source instance
 * documents, their cache documents, and servers. Each nested enumerator acts as both the sequence
 * and its cursor. The first MoveNext opens a logging scope, then a connection through the owning
 * reader, then runs a query whose text comes from resource strings; each later call turns one more
 * row into a record. The integer state field records which of those three resources are held, so
 * that Dispose, running out of rows, or an exception releases exactly those, innermost first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlServerCe;
using System.Diagnostics;
using System.Threading;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Server;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source.TagSource;
using Newtonsoft.Json;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source
{
    public partial class SourceDatabaseReader
    {
        #region Nested classes : SourceTagInstanceDocumentEnumerator
        internal sealed partial class SourceTagInstanceDocumentEnumerator : IEnumerable<SourceTagSourceInstanceDocument>, IEnumerable, IEnumerator<SourceTagSourceInstanceDocument>, IDisposable, IEnumerator
        {
            /// <summary>
            /// Advances by one row. From state 0 it acquires the scope, connection and row cursor
            /// in that order, stepping state through -1, -3, -4 and -5 so each acquisition is
            /// recorded before the next step can fail. From state 1, where it was suspended after a
            /// row, it resumes at -5. Any other state means the sequence is finished or disposed,
            /// so it returns false.
            /// </summary>
            bool IEnumerator.MoveNext()
            {
                // Set to true on every normal return; if it stays false, an exception escaped and
                // the finally block cleans up.
                bool finished = false;
                try
                {
                    SourceDatabaseReader reader = Owner;
                    switch (state)
                    {
                        case 0:
                            // State -1 here means nothing is held yet, so if BeginScope throws,
                            // Dispose finds -1 and releases nothing.
                            state = -1;
                            disposable = Logger.BeginScope(ResourceStrings.GetString(39217), null);
                            state = -3;
                            // State -3 now records that only the scope is held, so a failure while
                            // opening the connection releases just the scope.
                            connection = reader.OpenConnection(cancelToken);
                            state = -4;
                            // Checked after the connection is open and recorded as -4, so a
                            // cancellation here disposes the connection and then the scope before
                            // the exception reaches the caller.
                            cancelToken.ThrowIfCancellationRequested();
                            string sql = ResourceStrings.GetString(39407);
                            // The query takes no parameters; each row arrives as an object array
                            // that is read by column position below.
                            rowEnumerator = CommandBuilder.Create(connection, sql, Array.Empty<KeyValuePair<string, object>>()).GetEnumerator();
                            state = -5;
                            break;
                        case 1:
                            state = -5;
                            break;
                        default:
                            finished = true;
                            return false;
                    }

                    // Shared by the first call and every later call: false means the query has no
                    // more rows.
                    if (rowEnumerator.MoveNext())
                    {
                        object[] row = rowEnumerator.Current;
                        // Column 0 holds the JSON body and column 1 the row identifier. The
                        // identifier is assigned after deserialization, so it replaces any Id
                        // value in the JSON.
                        SourceTagSourceInstanceDocument document = JsonConvert.DeserializeObject<SourceTagSourceInstanceDocument>(NullableConverter.AsString(row[0], null));
                        document.Id = ValueConverter.ToInt32(row[1]);
                        current = document;
                        // State 1 keeps all three resources open between calls. Setting finished
                        // stops the finally block from disposing them.
                        state = 1;
                        finished = true;
                        return true;
                    }

                    // Normal end, with resources released innermost first. Each Release helper
                    // lowers state, ending at -1 after ReleaseDisposable, so later MoveNext calls
                    // hit the default case and return false.
                    ReleaseRowEnumerator();
                    rowEnumerator = null;
                    ReleaseConnection();
                    connection = null;
                    ReleaseDisposable();
                    disposable = null;
                    finished = true;
                    return false;
                }
                finally
                {
                    // Runs only when an exception escaped. Disposing here frees whatever the
                    // current state says is held, and the exception then continues to the caller.
                    if (!finished)
                    {
                        ((IDisposable)this).Dispose();
                    }
                }
            }

            /// <summary>
            /// Each Release helper sets state to the level that stays held before it disposes, so a
            /// throw inside Dispose cannot make a later Dispose release the same resource again.
            /// </summary>
            private void ReleaseDisposable()
            {
                state = -1;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }

            private void ReleaseConnection()
            {
                state = -3;
                if (connection != null)
                {
                    connection.Dispose();
                }
            }

            private void ReleaseRowEnumerator()
            {
                state = -4;
                if (rowEnumerator != null)
                {
                    rowEnumerator.Dispose();
                }
            }

            SourceTagSourceInstanceDocument IEnumerator<SourceTagSourceInstanceDocument>.Current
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
            IEnumerator<SourceTagSourceInstanceDocument> IEnumerable<SourceTagSourceInstanceDocument>.GetEnumerator()
            {
                SourceTagInstanceDocumentEnumerator enumerator;
                // The sequence object becomes its own cursor only while state is -2 and only on
                // the thread that created it. Any other call gets a new instance at state 0, so
                // two loops over one sequence each open their own connection.
                if (state == -2 && initialThreadId == Environment.CurrentManagedThreadId)
                {
                    state = 0;
                    enumerator = this;
                }
                else
                {
                    enumerator = new SourceTagInstanceDocumentEnumerator(0);
                    enumerator.Owner = Owner;
                }
                // The token is copied into whichever instance is returned, because that instance
                // is the one that opens the connection and checks for cancellation.
                enumerator.cancelToken = RequestCancelToken;
                return enumerator;
            }

            [DebuggerHidden]
            IEnumerator IEnumerable.GetEnumerator()
            {
                return ((IEnumerable<SourceTagSourceInstanceDocument>)this).GetEnumerator();
            }
        }
        #endregion

        #region Nested classes : SourceTagInstanceCacheDocumentEnumerator
        /// <summary>
        /// Follows the same acquire and release protocol as the instance document enumerator, but
        /// uses its own logging scope and query and yields cache documents. Reader and Token are
        /// public fields; GetEnumerator copies them into each cursor it hands out.
        /// </summary>
        internal sealed class SourceTagInstanceCacheDocumentEnumerator : IEnumerable<SourceTagSourceInstanceCacheDocument>, IEnumerable, IEnumerator<SourceTagSourceInstanceCacheDocument>, IDisposable, IEnumerator
        {
            /// <summary>
            /// State codes: -2 marks the sequence before GetEnumerator; 0 means ready to start; -1
            /// means running or finished with nothing held; -3 means the scope is held; -4 the
            /// scope and connection; -5 all three while reading; 1 means suspended after yielding a
            /// row.
            /// </summary>
            private int state;
            private SourceTagSourceInstanceCacheDocument current;
            /// <summary>
            /// The thread that constructed the instance; GetEnumerator reuses this instance as the
            /// cursor only on that same thread.
            /// </summary>
            private int threadId;
            public SourceDatabaseReader Reader;
            /// <summary>
            /// The token that the running cursor checks. GetEnumerator fills it from Token; the
            /// constructor does not.
            /// </summary>
            private CancellationToken cancellationToken;
            public CancellationToken Token;
            private IDisposable disposable;
            private SqlCeConnection connection;
            private IEnumerator<object[]> rowEnumerator;

            /// <summary>
            /// With initialState -2 the instance serves as a sequence; with 0 it is a ready cursor,
            /// which is how GetEnumerator creates new instances.
            /// </summary>
            [DebuggerHidden]
            public SourceTagInstanceCacheDocumentEnumerator(int initialState)
            {
                state = initialState;
                threadId = Environment.CurrentManagedThreadId;
            }

            [DebuggerHidden]
            void IDisposable.Dispose()
            {
                // Releases only what the saved state says is held, innermost first. The nested
                // finally blocks let the outer resources be released even if disposing an inner
                // one throws. Example: at -4 the row cursor is skipped, then the connection and
                // the scope are disposed; at -2, -1 or 0 nothing is released.
                int currentState = state;
                if (currentState == -5 || currentState == -4 || currentState == -3 || currentState == 1)
                {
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

            bool IEnumerator.MoveNext()
            {
                bool finished = false;
                try
                {
                    SourceDatabaseReader reader = Reader;
                    switch (state)
                    {
                        case 0:
                            state = -1;
                            disposable = Logger.BeginScope(ResourceStrings.GetString(39253), null);
                            state = -3;
                            // The connection is opened through the reader, which receives the
                            // cursor's own token.
                            connection = reader.OpenConnection(cancellationToken);
                            state = -4;
                            cancellationToken.ThrowIfCancellationRequested();
                            string sql = ResourceStrings.GetString(39055);
                            rowEnumerator = CommandBuilder.Create(connection, sql, Array.Empty<KeyValuePair<string, object>>()).GetEnumerator();
                            state = -5;
                            break;
                        case 1:
                            state = -5;
                            break;
                        default:
                            finished = true;
                            return false;
                    }

                    // Returns false once the query is exhausted; the teardown below then runs
                    // exactly once, because state ends at -1.
                    if (rowEnumerator.MoveNext())
                    {
                        object[] row = rowEnumerator.Current;
                        // Same row layout as the instance documents: JSON in column 0 and the
                        // identifier in column 1, which overrides the deserialized Id.
                        SourceTagSourceInstanceCacheDocument document = JsonConvert.DeserializeObject<SourceTagSourceInstanceCacheDocument>(NullableConverter.AsString(row[0], null));
                        document.Id = ValueConverter.ToInt32(row[1]);
                        current = document;
                        state = 1;
                        finished = true;
                        return true;
                    }

                    ReleaseRowEnumerator();
                    rowEnumerator = null;
                    ReleaseConnection();
                    connection = null;
                    ReleaseDisposable();
                    disposable = null;
                    finished = true;
                    return false;
                }
                finally
                {
                    // Any exception thrown while acquiring resources or converting a row leaves
                    // finished false, so the resources recorded in state are disposed before the
                    // exception propagates.
                    if (!finished)
                    {
                        ((IDisposable)this).Dispose();
                    }
                }
            }

            private void ReleaseDisposable()
            {
                state = -1;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }

            private void ReleaseConnection()
            {
                state = -3;
                if (connection != null)
                {
                    connection.Dispose();
                }
            }

            private void ReleaseRowEnumerator()
            {
                state = -4;
                if (rowEnumerator != null)
                {
                    rowEnumerator.Dispose();
                }
            }

            SourceTagSourceInstanceCacheDocument IEnumerator<SourceTagSourceInstanceCacheDocument>.Current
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
            IEnumerator<SourceTagSourceInstanceCacheDocument> IEnumerable<SourceTagSourceInstanceCacheDocument>.GetEnumerator()
            {
                SourceTagInstanceCacheDocumentEnumerator enumerator;
                // An instance is reused only for its first enumeration on its own thread;
                // otherwise a fresh cursor shares the same Reader.
                if (state == -2 && threadId == Environment.CurrentManagedThreadId)
                {
                    state = 0;
                    enumerator = this;
                }
                else
                {
                    enumerator = new SourceTagInstanceCacheDocumentEnumerator(0);
                    enumerator.Reader = Reader;
                }
                enumerator.cancellationToken = Token;
                return enumerator;
            }

            [DebuggerHidden]
            IEnumerator IEnumerable.GetEnumerator()
            {
                return ((IEnumerable<SourceTagSourceInstanceCacheDocument>)this).GetEnumerator();
            }
        }
        #endregion

        #region Nested classes : SourceServerEnumerator
        internal sealed partial class SourceServerEnumerator : IEnumerable<SourceServer>, IEnumerable, IEnumerator<SourceServer>, IDisposable, IEnumerator
        {
            /// <summary>
            /// Uses the same state codes and transitions as the two document enumerators.
            /// </summary>
            private int state;
            private SourceServer current;
            private int threadId;
            /// <summary>
            /// The reader whose OpenConnection supplies the connection for this enumeration.
            /// </summary>
            public SourceDatabaseReader Owner;
            private CancellationToken cancelToken;
            public CancellationToken Token;
            private IDisposable disposable;
            private SqlCeConnection connection;
            private IEnumerator<object[]> rowEnumerator;

            [DebuggerHidden]
            public SourceServerEnumerator(int initialState)
            {
                state = initialState;
                threadId = Environment.CurrentManagedThreadId;
            }

            [DebuggerHidden]
            void IDisposable.Dispose()
            {
                // Same nested release order: row cursor, then connection, then logging scope, each
                // chosen by the state saved at entry.
                int currentState = state;
                if (currentState == -5 || currentState == -4 || currentState == -3 || currentState == 1)
                {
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

            bool IEnumerator.MoveNext()
            {
                bool finished = false;
                try
                {
                    SourceDatabaseReader reader = Owner;
                    switch (state)
                    {
                        case 0:
                            state = -1;
                            disposable = Logger.BeginScope(ResourceStrings.GetString(39120), null);
                            state = -3;
                            connection = reader.OpenConnection(cancelToken);
                            state = -4;
                            // Cancellation is only checked once, before the query starts; after
                            // that, rows are read without any further token check.
                            cancelToken.ThrowIfCancellationRequested();
                            string sql = ResourceStrings.GetString(39160);
                            rowEnumerator = CommandBuilder.Create(connection, sql, Array.Empty<KeyValuePair<string, object>>()).GetEnumerator();
                            state = -5;
                            break;
                        case 1:
                            state = -5;
                            break;
                        default:
                            finished = true;
                            return false;
                    }

                    if (rowEnumerator.MoveNext())
                    {
                        // Columns are read by position: 0 is the id, 1 the URL, 2 the user name, 3
                        // the password, 4 the last sync time, and 5 the approval mode.
                        object[] row = rowEnumerator.Current;
                        SourceServer server = new SourceServer();
                        server.Id = ValueConverter.ToInt32(row[0]);
                        server.Url = NullableConverter.AsString(row[1], null);
                        server.Username = NullableConverter.AsString(row[2], null);
                        server.Password = NullableConverter.AsString(row[3], null);
                        // This conversion returns a nullable value, so a row can leave
                        // LastSyncTime empty.
                        server.LastSyncTime = ValueConverter.ToNullableDateTime(row[4]);
                        // The stored integer is cast directly to ApproveServerTagsType.
                        server.ApproveTagsType = (ApproveServerTagsType)ValueConverter.ToInt32(row[5]);
                        current = server;
                        state = 1;
                        finished = true;
                        return true;
                    }

                    // The normal-end teardown matches the other enumerators and leaves state at
                    // -1, so later MoveNext calls return false.
                    ReleaseRowEnumerator();
                    rowEnumerator = null;
                    ReleaseConnection();
                    connection = null;
                    ReleaseDisposable();
                    disposable = null;
                    finished = true;
                    return false;
                }
                finally
                {
                    if (!finished)
                    {
                        ((IDisposable)this).Dispose();
                    }
                }
            }

            /// <summary>
            /// Sets state to -1 first, so a throw from the scope's Dispose leaves nothing for a
            /// later Dispose call to release.
            /// </summary>
            private void ReleaseDisposable()
            {
                state = -1;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
        }
        #endregion
    }
}
