/*
 * Loads the repository's XML file into an in-memory XMLRepository when constructed, then changes
 * it only through its public methods. Each change finds its model, license or seat through the
 * private Find helpers, which throw an Exception with a readable message when nothing matches. The
 * change is then made in memory, and Save rewrites the whole XML file. Model texts are kept as
 * separate UTF-8 files in a folder beside the XML file. Paths are recomputed from the environment
 * variable on every call. An Engine sees only the file as it was when it was constructed, so a
 * fresh Engine is needed to observe another's saved changes.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Serialization;

using Marshal.Repository.Database;

namespace Marshal.Repository
{
    /// <summary>
    /// The repository: one XML file, read and written with XmlSerializer, and a folder of model
    /// files beside it. Every change is written to the XML file at once.
    /// </summary>
    public class Engine
    {
        /// <summary>
        /// Set only by the constructor. Changes made directly to its lists reach the file only when
        /// a later Engine method calls Save.
        /// </summary>
        public XMLRepository XMLRepository { get; private set; }

        /// <summary>
        /// The path of the repository's XML file, from the environment variable
        /// MARSHAL_REPOSITORY; empty when it is not set.
        /// </summary>
        public static string RepositoryFilePath()
        {
            // The variable is read on every call, so changing it moves every later path
            // computation to the new location.
            return Environment.GetEnvironmentVariable("MARSHAL_REPOSITORY") ?? "";
        }

        /// <summary>
        /// The folder of the model files, MarshalStructures beside the XML file.
        /// </summary>
        public static string MarshalStructuresPath()
        {
            // Example: with MARSHAL_REPOSITORY at /data/repository.xml, models live in
            // /data/MarshalStructures.
            return Path.Combine(RepositoryFolder(), "MarshalStructures");
        }

        private static string RepositoryFolder()
        {
            // GetFullPath resolves a relative variable value against the current directory before
            // the folder part is taken.
            return Path.GetDirectoryName(Path.GetFullPath(RepositoryFilePath()));
        }

        /// <summary>
        /// Reads the XML file. Where it does not exist yet, the repository starts empty.
        /// </summary>
        public Engine()
        {
            // File.Exists is false both for a missing file and for an empty path. In either case
            // nothing is written until the first change calls Save.
            if (File.Exists(RepositoryFilePath()))
            {
                using (FileStream stream = File.OpenRead(RepositoryFilePath()))
                {
                    // Any deserialization failure propagates out of the constructor, so no Engine
                    // is produced for an unreadable file.
                    this.XMLRepository = (XMLRepository)new XmlSerializer(typeof(XMLRepository)).Deserialize(stream);
                }
            }
            else
            {
                this.XMLRepository = new XMLRepository();
            }
        }

        private void Save()
        {
            // The XML file's folder may not exist yet on the first save; CreateDirectory does
            // nothing when it already exists.
            Directory.CreateDirectory(RepositoryFolder());
            // File.Create truncates, so each save replaces the whole file with the current
            // in-memory state.
            using (FileStream stream = File.Create(RepositoryFilePath()))
            {
                new XmlSerializer(typeof(XMLRepository)).Serialize(stream, this.XMLRepository);
            }
        }

        /// <summary>
        /// No existing license with the same Guid is looked for. With duplicates, FindLicense and
        /// every later lookup use the first one.
        /// </summary>
        public void AddLicense(string licenseGuid, string serviceName, DateTime expiryDate, string key, int seats)
        {
            License license = new License();
            license.Guid = licenseGuid;
            this.XMLRepository.Licenses.Add(license);
            // UpdateLicense fills the remaining values, creates the seats and saves, so the new
            // license is written exactly once.
            this.UpdateLicense(licenseGuid, serviceName, expiryDate, key, seats);
        }

        /// <summary>
        /// Seats are added or removed at the end, named "Seat 1", "Seat 2", …; a model on a seat
        /// that stays keeps it.
        /// </summary>
        public void UpdateLicense(string licenseGuid, string serviceName, DateTime expiryDate, string key, int seats)
        {
            License license = this.FindLicense(licenseGuid);
            license.ServiceName = serviceName;
            license.ExpiryDate = expiryDate;
            license.Key = key;
            // Each new seat is named from the count at the time it is added. Example: going from 2
            // seats to 3 adds only "Seat 3", and "Seat 1" keeps its model.
            while (license.Seats.Count < seats)
            {
                license.Seats.Add(new LicenseSeat() { Seat = "Seat " + (license.Seats.Count + 1) });
            }
            if (license.Seats.Count > seats)
            {
                // Example: going from 3 seats to 1 gives RemoveRange(1, 2), which drops "Seat 2"
                // and "Seat 3" with any models they held. The models themselves stay in the
                // repository.
                license.Seats.RemoveRange(seats, license.Seats.Count - seats);
            }
            this.Save();
        }

        public void AddMarshalStructure(string fileName, string structureData, string origFilePath, string description)
        {
            // The lookup ignores case, so "A.MARSHAL" is refused while "a.marshal" is stored.
            if (this.XMLRepository.FindMarshalStructure(fileName) != null)
            {
                throw new Exception("The repository already holds a model named \"" + fileName + "\".");
            }
            MarshalStructure model = new MarshalStructure();
            model.File = fileName;
            // The entry is added before writing. If writing the text throws, the entry stays in
            // this Engine's list, but the XML file is not rewritten.
            this.XMLRepository.MarshalStructures.Add(model);
            this.WriteMarshalStructure(model, structureData, origFilePath, description);
        }

        public void UpdateMarshalStructure(string fileName, string structureData, string origFilePath, string description)
        {
            // Throws before touching any file when no model has that name, compared ignoring case.
            this.WriteMarshalStructure(this.FindMarshalStructure(fileName), structureData, origFilePath, description);
        }

        private void WriteMarshalStructure(MarshalStructure model, string structureData, string origFilePath, string description)
        {
            Directory.CreateDirectory(MarshalStructuresPath());
            // The file is named by the stored model.File, so an update keeps the stored casing.
            // Encoding.UTF8 writes its preamble before the text.
            File.WriteAllText(Path.Combine(MarshalStructuresPath(), model.File), structureData, Encoding.UTF8);
            model.FileOrigPath = origFilePath;
            model.Description = description;
            this.Save();
        }

        /// <summary>
        /// Removes the model, its file and every seat it held.
        /// </summary>
        public void DeleteMarshalStructure(string fileName)
        {
            // Throws before any change when the model is unknown.
            MarshalStructure model = this.FindMarshalStructure(fileName);
            // Seats of every license, expired or not, are freed, matching names ignoring case.
            foreach (LicenseSeat seat in this.XMLRepository.Licenses.SelectMany(license => license.Seats).Where(seat => string.Compare(seat.File, model.File, true) == 0))
            {
                seat.File = null;
            }
            this.XMLRepository.MarshalStructures.Remove(model);
            // The model file is deleted before saving. File.Delete does nothing when the file is
            // already missing.
            File.Delete(Path.Combine(MarshalStructuresPath(), model.File));
            this.Save();
        }

        /// <summary>
        /// The stored model's text. The application names the program that asks for it.
        /// </summary>
        public string GetMarshalStructure(string fileName, string application)
        {
            // Reading with Encoding.UTF8 skips the preamble that WriteMarshalStructure wrote, so
            // the text comes back as given.
            return File.ReadAllText(Path.Combine(MarshalStructuresPath(), this.FindMarshalStructure(fileName).File), Encoding.UTF8);
        }

        public void AddMarshalStructureLicense(string fileName, string licenseGuid, string seat)
        {
            MarshalStructure model = this.FindMarshalStructure(fileName);
            LicenseSeat licenseSeat = this.FindSeat(licenseGuid, seat);
            // Only this seat is checked. A seat holding any model refuses, even the same one, and
            // other seats are not examined.
            if (!string.IsNullOrEmpty(licenseSeat.File))
            {
                throw new Exception("The seat \"" + seat + "\" already holds the model \"" + licenseSeat.File + "\".");
            }
            // The stored model.File is recorded rather than the argument, so the seat carries the
            // repository's casing.
            licenseSeat.File = model.File;
            this.Save();
        }

        public void DeleteMarshalStructureLicense(string fileName, string licenseGuid, string seat)
        {
            LicenseSeat licenseSeat = this.FindSeat(licenseGuid, seat);
            // Nothing is saved and nothing is thrown when the seat is empty or holds a different
            // model. The comparison ignores case.
            if (string.Compare(licenseSeat.File, fileName, true) == 0)
            {
                licenseSeat.File = null;
                this.Save();
            }
        }

        private MarshalStructure FindMarshalStructure(string fileName)
        {
            MarshalStructure model = this.XMLRepository.FindMarshalStructure(fileName);
            if (model == null)
            {
                throw new Exception("The repository holds no model named \"" + fileName + "\".");
            }
            return model;
        }

        private License FindLicense(string licenseGuid)
        {
            // License Guids are compared exactly, including case.
            License license = this.XMLRepository.Licenses.FirstOrDefault(l => l.Guid == licenseGuid);
            if (license == null)
            {
                throw new Exception("The repository holds no license \"" + licenseGuid + "\".");
            }
            return license;
        }

        private LicenseSeat FindSeat(string licenseGuid, string seat)
        {
            // Seat names are compared exactly, so "seat 1" does not find "Seat 1".
            LicenseSeat licenseSeat = this.FindLicense(licenseGuid).Seats.FirstOrDefault(s => s.Seat == seat);
            if (licenseSeat == null)
            {
                throw new Exception("The license \"" + licenseGuid + "\" has no seat \"" + seat + "\".");
            }
            return licenseSeat;
        }
    }
}
