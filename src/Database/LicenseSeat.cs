using System;

namespace Marshal.Repository.Database
{
    /// <summary>
    /// One seat of a license. A seat holds at most one model, named by its file name; an empty
    /// seat has no file.
    /// </summary>
    public class LicenseSeat
    {
        public string Seat { get; set; }

        public string File { get; set; }
    }
}
