namespace FullSerializer {
    /// <summary>
    ///  Indicates the way an object is serialized and deserialized.
    /// </summary>
    public enum fsMemberSerialization
    {
        /// <summary>
        /// Serialize things marked with the serialization attributes, skip anything marked with [NonSerialized].
        /// </summary>
        OptIn,

        /// <summary>
        /// Serialize things by default, but skip anything that is marked with the [NonSerialized] attribute.
        /// </summary>
        OptOut,

        /// <summary>
        /// Attempt to serialize and deserialize all public members of the type hierarchy.
        /// </summary>
        Default
    }
}
