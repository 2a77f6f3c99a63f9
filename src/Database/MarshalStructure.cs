using System;

namespace Marshal.Repository.Database
{
    /// <summary>
    /// A model held by the repository. The model's text is stored in the file of this name in the
    /// structures folder (Engine.MarshalStructuresPath).
    /// </summary>
    public class MarshalStructure
    {
        public string File { get; set; }

        /// <summary>
        /// The path that the model was uploaded from.
        /// </summary>
        public string FileOrigPath { get; set; }

        public string Description { get; set; }
    }
}
