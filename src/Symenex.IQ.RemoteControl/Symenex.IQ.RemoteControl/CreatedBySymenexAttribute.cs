using System;

namespace Symenex.Load {
    /// <summary>
    ///   Marks the classes and members written by Symenex
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public class CreatedBySymenexAttribute : Attribute {
        #region PROPERTIES

        /// <summary>
        /// Optional note; null when the usage does not set it.
        /// </summary>
        public string Comment { get; set; }

        #endregion PROPERTIES
    }
}
