using System;
using System.Collections.Generic;
using System.Linq;

namespace Marshal.Repository.Database
{
    /// <summary>
    /// The repository as it is stored in its XML file: the models and the licenses with their
    /// seats. Models are named by file name, compared ignoring case.
    /// </summary>
    public class XMLRepository
    {
        public List<MarshalStructure> MarshalStructures { get; set; } = new List<MarshalStructure>();

        public List<License> Licenses { get; set; } = new List<License>();

        /// <summary>
        /// The model of that file name, or null.
        /// </summary>
        public MarshalStructure FindMarshalStructure(string file)
        {
            return this.MarshalStructures.FirstOrDefault(model => string.Compare(model.File, file, true) == 0);
        }

        /// <summary>
        /// The licenses with a seat that holds the model; with includeExpired false, only the
        /// valid ones.
        /// </summary>
        public List<License> FindMarshalStructureLicenses(MarshalStructure model, bool includeExpired)
        {
            return this.Licenses.Where(license => (includeExpired || license.IsValid) && license.Seats.Any(seat => string.Compare(seat.File, model.File, true) == 0)).ToList();
        }

        /// <summary>
        /// The model on that seat of that license, or null.
        /// </summary>
        public MarshalStructure FindMarshalStructureByLicense(string licenseGuid, string seat)
        {
            License license = this.Licenses.FirstOrDefault(l => l.Guid == licenseGuid);
            LicenseSeat licenseSeat = license == null ? null : license.Seats.FirstOrDefault(s => s.Seat == seat);
            return licenseSeat == null || string.IsNullOrEmpty(licenseSeat.File) ? null : this.FindMarshalStructure(licenseSeat.File);
        }
    }
}
