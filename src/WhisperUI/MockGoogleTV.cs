/*
 * Implements IGoogleTV with members that do nothing: it never reports casting, returns null rather
 * than an empty array for the item list, and never raises ConnectionChanged. GoogleTVItem is a
 * plain holder for one cast target's address, name and selection.
 */
using System;
using System.Timers;

namespace WhisperUI
{
    public class MockGoogleTV : IGoogleTV
    {
        public bool IsCasting { get { return false; } }

        public event EventHandler ConnectionChanged;

        public void Clear()
        {
            
        }

        public async System.Threading.Tasks.Task<GoogleTVItem[]> GetItemsAsync()
        {
            return null;
        }

        public void PlayItem(string url, string title, string contentType = null, dalnefen.Toolkit14.IIMDbProgress progress = null, long duration = 0, long startSec = 0, HLSParameter parameter = null)
        {
           
        }

        public void SelectItem(string name)
        {
           
        }
    }
    public class GoogleTVItem
    {
        public int Port { get; set; }
        public string Host { get; set; }
        public object Receiver { get; set; }
        public string Name { get; set; }
        public override string ToString()
        {
            // Joins the values with no separators, so Host "tv", Port 8009 and Name "Den" give
            // "tv8009Den".
            return $"{Host}{Port}{Name}";
        }
        public bool IsSelected { get; set; }
    }
}
