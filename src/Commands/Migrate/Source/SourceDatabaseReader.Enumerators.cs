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
                            disposable = SingletonHolder177.dui(ResourceStrings.GetString(39217), null);
                            state = -3;
                            connection = ConnectionFactory.gmz(reader, cancelToken);
                            state = -4;
                            SingletonHolder117.dps(ref cancelToken);
                            string sql = ResourceStrings.GetString(39407);
                            rowEnumerator = QueryExecutor.gpf(CommandBuilder.gpd(connection, sql, Array.Empty<KeyValuePair<string, object>>()));
                            state = -5;
                            break;
                        case 1:
                            state = -5;
                            break;
                        default:
                            finished = true;
                            return false;
                    }

                    if (SingletonHolder219.dxo(rowEnumerator))
                    {
                        object[] row = RowReader.gph(rowEnumerator);
                        SourceTagSourceInstanceDocument document = JsonConvert.DeserializeObject<SourceTagSourceInstanceDocument>(NullableConverter.gpl(row[0], null), SingletonHolder132.dqw());
                        InstanceHolder49.gyx(document, ValueConverter.gpj(row[1]));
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
                    SingletonHolder123.dqe(disposable);
                }
            }

            private void ReleaseConnection()
            {
                state = -3;
                if (connection != null)
                {
                    SingletonHolder123.dqe(connection);
                }
            }

            private void ReleaseRowEnumerator()
            {
                state = -4;
                if (rowEnumerator != null)
                {
                    SingletonHolder123.dqe(rowEnumerator);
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
                throw SingletonHolder115.dpo();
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
                if (state == -2 && initialThreadId == SingletonHolder113.dpk())
                {
                    state = 0;
                    enumerator = this;
                }
                else
                {
                    enumerator = new SourceTagInstanceDocumentEnumerator(0);
                    enumerator.Owner = Owner;
                }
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
        internal sealed class SourceTagInstanceCacheDocumentEnumerator : IEnumerable<SourceTagSourceInstanceCacheDocument>, IEnumerable, IEnumerator<SourceTagSourceInstanceCacheDocument>, IDisposable, IEnumerator
        {
            private int state;
            private SourceTagSourceInstanceCacheDocument current;
            private int threadId;
            public SourceDatabaseReader Reader;
            private CancellationToken cancellationToken;
            public CancellationToken Token;
            private IDisposable disposable;
            private SqlCeConnection connection;
            private IEnumerator<object[]> rowEnumerator;

            [DebuggerHidden]
            public SourceTagInstanceCacheDocumentEnumerator(int initialState)
            {
                state = initialState;
                threadId = SingletonHolder113.dpk();
            }

            [DebuggerHidden]
            void IDisposable.Dispose()
            {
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
                            disposable = SingletonHolder177.dui(ResourceStrings.GetString(39253), null);
                            state = -3;
                            connection = ConnectionFactory.gmz(reader, cancellationToken);
                            state = -4;
                            SingletonHolder117.dps(ref cancellationToken);
                            string sql = ResourceStrings.GetString(39055);
                            rowEnumerator = QueryExecutor.gpf(CommandBuilder.gpd(connection, sql, Array.Empty<KeyValuePair<string, object>>()));
                            state = -5;
                            break;
                        case 1:
                            state = -5;
                            break;
                        default:
                            finished = true;
                            return false;
                    }

                    if (SingletonHolder219.dxo(rowEnumerator))
                    {
                        object[] row = RowReader.gph(rowEnumerator);
                        SourceTagSourceInstanceCacheDocument document = JsonConvert.DeserializeObject<SourceTagSourceInstanceCacheDocument>(SingletonHolder042.djy(row[0]), SingletonHolder132.dqw());
                        InstanceHolder55.gzj(document, ValueConverter.gpj(row[1]));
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
                    SingletonHolder123.dqe(disposable);
                }
            }

            private void ReleaseConnection()
            {
                state = -3;
                if (connection != null)
                {
                    SingletonHolder123.dqe(connection);
                }
            }

            private void ReleaseRowEnumerator()
            {
                state = -4;
                if (rowEnumerator != null)
                {
                    SingletonHolder123.dqe(rowEnumerator);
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
                throw SingletonHolder115.dpo();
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
                if (state == -2 && threadId == SingletonHolder113.dpk())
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
            private int state;
            private SourceServer current;
            private int threadId;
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
                threadId = SingletonHolder113.dpk();
            }

            [DebuggerHidden]
            void IDisposable.Dispose()
            {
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
                                    InstanceHolder58.gzp(this);
                                }
                            }
                            finally
                            {
                                InstanceHolder59.gzr(this);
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
                            disposable = SingletonHolder177.dui(ResourceStrings.GetString(39120), null);
                            state = -3;
                            connection = ConnectionFactory.gmz(reader, cancelToken);
                            state = -4;
                            SingletonHolder117.dps(ref cancelToken);
                            string sql = ResourceStrings.GetString(39160);
                            rowEnumerator = QueryExecutor.gpf(CommandBuilder.gpd(connection, sql, Array.Empty<KeyValuePair<string, object>>()));
                            state = -5;
                            break;
                        case 1:
                            state = -5;
                            break;
                        default:
                            finished = true;
                            return false;
                    }

                    if (SingletonHolder219.dxo(rowEnumerator))
                    {
                        object[] row = RowReader.gph(rowEnumerator);
                        SourceServer server = InstanceHolder61.gzv();
                        InstanceHolder62.gzx(server, ValueConverter.gpj(row[0]));
                        InstanceHolder63.gzz(server, NullableConverter.gpl(row[1], null));
                        InstanceHolder64.hab(server, NullableConverter.gpl(row[2], null));
                        InstanceHolder65.had(server, NullableConverter.gpl(row[3], null));
                        InstanceHolder66.haf(server, DateConverter.grv(row[4]));
                        InstanceHolder67.hah(server, (ApproveServerTagsType)ValueConverter.gpj(row[5]));
                        current = server;
                        state = 1;
                        finished = true;
                        return true;
                    }

                    InstanceHolder58.gzp(this);
                    rowEnumerator = null;
                    InstanceHolder59.gzr(this);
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

            private void ReleaseDisposable()
            {
                state = -1;
                if (disposable != null)
                {
                    SingletonHolder123.dqe(disposable);
                }
            }
        }
        #endregion
    }
}
