using System;
using System.Collections.Generic;

namespace Marshal.Repository.Database
{
    public class License
    {
        /// <summary>
        /// How long an expired license still counts as valid.
        /// </summary>
        public static readonly TimeSpan GracePeriod = TimeSpan.FromDays(30);

        public string Guid { get; set; }

        public string ServiceName { get; set; }

        public DateTime ExpiryDate { get; set; }

        /// <summary>
        /// Stored as given; nothing here makes or checks it.
        /// </summary>
        public string Key { get; set; }

        public List<LicenseSeat> Seats { get; set; } = new List<LicenseSeat>();

        /// <summary>
        /// The expiry date has passed, less than the grace period ago.
        /// </summary>
        public bool IsInGracePeriod
        {
            get { return DateTime.Now > this.ExpiryDate && DateTime.Now - this.ExpiryDate < GracePeriod; }
        }

        /// <summary>
        /// The expiry date has not passed, or the license is in its grace period.
        /// </summary>
        public bool IsValid
        {
            get { return DateTime.Now <= this.ExpiryDate || this.IsInGracePeriod; }
        }
    }
}
