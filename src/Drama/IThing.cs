namespace Drama {
    /// <summary>
    /// Provide multi-function string generation for a metaobject.
    /// ToLong reports the classname and all reachable information.
    /// ToShort reports the classname and name.
    /// </summary>
    internal interface IThing : IMeta {
        string ToLongString();
        string ToShortString();
        /// <summary>
        /// mode defaults to a space character; op has no default.
        /// </summary>
        string ToString(string op, char mode=' ');
    }
}
