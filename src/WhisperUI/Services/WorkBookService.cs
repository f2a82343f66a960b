/*
 * Keeps all word books as one stored list, under the WordBook kind with the id "WorkBookService".
 * Each method reads that list, changes it and writes the whole list back. The work runs through
 * Task.Run, so the storage and JSON steps happen off the calling thread.
 */
namespace WhisperUI
{
    public class WorkBookService
    {
        public static async Task<List<WorkBook>> GetAllBooksAsync()
        {
            return await Task.Run(() =>
            {
                var books = new CompressedStorage(CompressedStorage.Storage.WordBook).TryGet<List<WorkBook>>(nameof(WorkBookService));
                if(!books.IsEmptyItems())
                {
                    return books;
                }
                // An empty stored list is returned as null, the same as when nothing is stored, so
                // callers must check for null.
                return default;
            });
        }

        /// <summary>
        /// Books are matched by Name, so saving replaces any stored book with the same name. A null
        /// book, or one without a name, is ignored.
        /// </summary>
        public static async Task SaveBooksAsync(WorkBook workBook)
        {
            if (string.IsNullOrEmpty(workBook?.Name))
            {
                return;
            }
            await Task.Run(() =>
            {
                var books = new List<WorkBook>();
                var bs = new CompressedStorage(CompressedStorage.Storage.WordBook).TryGet<List<WorkBook>>(nameof(WorkBookService));
                if (!bs.IsEmptyItems())
                {
                    var sb = bs.FirstOrDefault(c => c.Name == workBook.Name);
                    if (sb != null)
                    {
                        bs.Remove(sb);
                    }
                    if (!bs.IsEmptyItems())
                    {
                        books.AddRange(bs);
                    }
                }
                // The saved book is always appended last, so saving an existing book again moves
                // it to the end of the list.
                books.Add(workBook);
                new CompressedStorage(CompressedStorage.Storage.WordBook).TrySet<List<WorkBook>>(nameof(WorkBookService), books);
            });
        }

        public static async Task DeleteBooksAsync(WorkBook workBook)
        {
            if (string.IsNullOrEmpty(workBook?.Name))
            {
                return;
            }
            await Task.Run(() =>
            {
                var bs = new CompressedStorage(CompressedStorage.Storage.WordBook).TryGet<List<WorkBook>>(nameof(WorkBookService));
                if (!bs.IsEmptyItems())
                {
                    var sb = bs.FirstOrDefault(c => c.Name == workBook.Name);
                    if (sb != null)
                    {
                        bs.Remove(sb);
                        // The list is written back only when a book was removed. Removing the last
                        // book stores an empty list, which GetAllBooksAsync then reports as null.
                        new CompressedStorage(CompressedStorage.Storage.WordBook).TrySet<List<WorkBook>>(nameof(WorkBookService), bs);
                    }
                }
            });
        }
    }
}
