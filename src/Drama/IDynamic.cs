/*
 * Contract for a meta object that progresses, pauses on a given meta object, resumes, and exposes
 * what it is paused on.
 */
using System;

namespace Drama {
    internal interface IDynamic : IMeta {
        void Progress();
        void Pause(IMeta p);
        void Resume();
        IMeta Paused { get; }
    }
}
