namespace Drama {
    /// <summary>
    /// Marks every meta class of the drama engine.
    /// </summary>
    internal interface IMeta {
    }

    /// <summary>
    /// Adds no members; it only lets verbs be handled as metas.
    /// </summary>
    internal interface IVerb : IMeta {
    }

    /// <summary>
    /// Adds no members; it only lets times be handled as metas.
    /// </summary>
    internal interface ITime : IMeta {
    }
}
