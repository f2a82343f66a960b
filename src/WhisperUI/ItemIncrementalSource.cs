/*
 * Feeds a XAML list view with items a page at a time. The view calls LoadMoreItemsAsync, which
 * returns an operation whose work starts only when the view assigns its Completed handler. That
 * work either fetches the next page of popular people from the service, keeping the page number as
 * a string in _pageToken, or moves up to a page of items out of the in-memory _source list. Items
 * are appended on the dispatcher thread, with the loading and done callbacks run around each load.
 * An AutoResetEvent shared by one collection's operations makes each load wait, for up to thirty
 * seconds, on the one before it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using Windows.Foundation;
using Windows.UI.Core;

using dalnefen.Toolkit;
using dalnefen.Toolkit14;

namespace WhisperUI
{
    public class ItemIncrementalSource : ObservableCollection<IItem>, Microsoft.UI.Xaml.Data.ISupportIncrementalLoading
    {
        /// <summary>
        /// Shared by every operation to pick its Id.
        /// </summary>
        static Random random = new Random();
        /// <summary>
        /// Created signalled so the first load passes straight through; each load's finally block
        /// signals it again.
        /// </summary>
        AutoResetEvent _locker = new AutoResetEvent(true);
        public ISPIMDbService _service;
        public SearchType _searchType;
        public string _query;
        /// <summary>
        /// For MostPopularPeople it must hold a number before the first load, because the load
        /// parses it with int.Parse; null means no further pages.
        /// </summary>
        public string? _pageToken;
        public CoreDispatcher _dispatcher;
        /// <summary>
        /// Keeps HasMoreItems true until the first LoadMoreItemsAsync call, so the view asks for a
        /// first page even before any token exists.
        /// </summary>
        private bool _isFirstTime = true;
        public Action _loading;
        public Action _done;
        /// <summary>
        /// Holds the items not yet shown in Source mode; each load removes the items it appends, so
        /// HasMoreItems turns false once the list is drained.
        /// </summary>
        public List<IItem> _source;
        /// <summary>
        /// Starts at DateTime.MinValue, so the first Source load always passes the one-second gap
        /// check.
        /// </summary>
        private DateTime _lastTime;

        /// <summary>
        /// When set, replaces the count the view asks for; for example, PageSize 10 with a request
        /// for 50 loads 10.
        /// </summary>
        public int? PageSize { get; set; }

        public ItemIncrementalSource(string query, ISPIMDbService service, SearchType searchType, CoreDispatcher dispatcher, Action loading, Action done, IEnumerable<IItem> source = null)
        {
            _query = query;
            _service = service;
            _searchType = searchType;
            _dispatcher = dispatcher;
            _loading = loading;
            _done = done;
            _source = source?.ToList();
        }

        public IAsyncOperation<Microsoft.UI.Xaml.Data.LoadMoreItemsResult> LoadMoreItemsAsync(uint count)
        {
            _isFirstTime = false;
            // Creating the operation does not start the load; it starts when the Completed handler
            // is assigned.
            return new LoadMoreItemsResultAsyncResult(this, dispatcher: _dispatcher, size: PageSize ?? (int)count);
        }

        public bool HasMoreItems
        {
            get
            {
                // With a source list, more items exist while it is non-empty; otherwise they exist
                // on the first call or while a page token remains.
                var s = false;
                if (_source is not null)
                {
                    s = _source.Count > 0;
                }
                else
                {
                    s = _isFirstTime || _pageToken is not null;
                }
                return s;
            }
        }

        /// <summary>
        /// A hand-built IAsyncOperation whose status, result and error are written from the
        /// dispatcher thread once the background work ends.
        /// </summary>
        public class LoadMoreItemsResultAsyncResult
            : IAsyncOperation<Microsoft.UI.Xaml.Data.LoadMoreItemsResult>,
              IAsyncInfo
        {
            private Microsoft.UI.Xaml.Data.LoadMoreItemsResult _result;
            private CoreDispatcher _dispatcher;
            private Task _task;
            private AsyncOperationCompletedHandler<Microsoft.UI.Xaml.Data.LoadMoreItemsResult> _completed;
            private Exception _errorCode;
            private uint _id;
            private AsyncStatus _status;

            public LoadMoreItemsResultAsyncResult(ItemIncrementalSource source, CoreDispatcher dispatcher, int? size = default)
            {
                // Returns an Id from 100000 up to 9999999; it is random rather than unique.
                _id = (uint)random.Next(100000, 10000000);
                _status = AsyncStatus.Started;
                _dispatcher = dispatcher;
                // Built unstarted, so no work runs until the Completed setter calls Start.
                _task = new Task(async () =>
                {
                    try
                    {
                        if (!source._locker.WaitOne(30000))
                        {
                            source._locker.Set();
                        }
                        // Keeps the token as it stood before this load changes source._pageToken.
                        var pageToken = source._pageToken;
                        await this._dispatcher.RunAsync(
                            CoreDispatcherPriority.Low,
                            () =>
                        {
                            source._loading?.Invoke();
                        }); ;
                        if (source._searchType == ItemIncrementalSource.SearchType.MostPopularPeople)
                        {
                            var s = int.Parse(pageToken);
                            var result = await source._service.GetPeoplePopularAsync(s, 20, 1);
                            if (result.IsNotEmptyItems())
                            {
                                // For example, token "3" fetches page 3; a non-empty result stores
                                // "4", and an empty one stores null, which ends HasMoreItems.
                                source._pageToken = (++s).ToString();
                            }
                            else
                            {
                                source._pageToken = null;
                            }
                            // The count is reported even when it is zero.
                            _result = new Microsoft.UI.Xaml.Data.LoadMoreItemsResult { Count = (uint)(result?.Length ?? 0) };
                            if (result.IsNotEmptyItems())
                            {
                                await this._dispatcher.RunAsync(CoreDispatcherPriority.Low, () =>
                                {
                                    source.AddRange(result);
                                });
                            }
                        }
                        else if (source._searchType == ItemIncrementalSource.SearchType.Source)
                        {
                            // Loads closer than one second to the last append add nothing and
                            // leave _result at its default count of zero.
                            var lapsed = DateTime.Now - source._lastTime;
                            if (lapsed.TotalSeconds >= 1.0)
                            {
                                // size is always passed as PageSize or the requested count, so the
                                // fallback of 5 applies only when null is passed in.
                                var result = source._source.Take(size ?? 5).ToList();
                                if (result.Any())
                                {
                                    foreach (var i in result)
                                    {
                                        // Remove deletes the first equal element; since Take read
                                        // from the front, these are the items just taken.
                                        source._source.Remove(i);
                                    }
                                    _result = new Microsoft.UI.Xaml.Data.LoadMoreItemsResult { Count = (uint)(result?.Count() ?? 0) };
                                }
                                if (result.IsNotEmptyItems())
                                {
                                    await this._dispatcher.RunAsync(CoreDispatcherPriority.Low, async () =>
                                    {
                                        source.AddRange(result);
                                        // The timestamp is taken after the append, so the
                                        // one-second gap counts from when items reached the view.
                                        source._lastTime = DateTime.Now;
                                    });
                                }
                            }
                        }
                        await this._dispatcher.RunAsync(
                            CoreDispatcherPriority.Low,
                            async () =>
                        {
                            // Status is set before the handler runs, so a handler that reads
                            // Status or GetResults sees the finished state.
                            _status = AsyncStatus.Completed;
                            try
                            {
                                _completed?.Invoke(this, _status);
                            }
                            catch (Exception ex)
                            {

                            }
                        });
                        pageToken = null;
                    }
                    catch (Exception ex)
                    {
                        await this._dispatcher.RunAsync(
                            CoreDispatcherPriority.Low,
                            () =>
                        {
                            // The exception is stored for ErrorCode before the handler is told the
                            // load failed.
                            _errorCode = ex;
                            _status = AsyncStatus.Error;
                            _completed?.Invoke(this, _status);
                        });
                    }
                    finally
                    {
                        // Signals the event on both the success and the error path.
                        source._locker.Set();
                    }
                    await this._dispatcher.RunAsync(
                        CoreDispatcherPriority.Low,
                        () =>
                    {
                        // Runs after either path.
                        source._done?.Invoke();
                    });
                });
            }

            public Microsoft.UI.Xaml.Data.LoadMoreItemsResult GetResults()
            {
                return _result;
            }
            // On setting, start task
            public AsyncOperationCompletedHandler<Microsoft.UI.Xaml.Data.LoadMoreItemsResult> Completed
            {
                get { return _completed; }
                // Assign the handler once only, because each assignment calls Start on the same
                // task.
                set { _completed = value; _task.Start(); }
            }
            // Do nothing on Cancel.
            public void Cancel() { }
            // Do nothing on Close.
            public void Close() { }
            // Gets the _errorCode field.
            public Exception ErrorCode
            {
                get { return _errorCode; }
            }
            // Gets the _id field.
            public uint Id
            {
                get { return _id; }
            }
            // Gets the _status field.
            public AsyncStatus Status
            {
                get { return _status; }
            }
        }

        /// <summary>
        /// Chooses which branch the load runs; a value outside these two appends nothing but still
        /// completes.
        /// </summary>
        public enum SearchType
        {
            MostPopularPeople,
            Source,
        }
    }
}
