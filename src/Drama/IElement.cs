using System;
using System.Collections.Generic;

namespace Drama { 
    internal interface IElement : IMeta {
        /// <summary>
        /// The kinds of element this element is.
        /// </summary>
        List<string> kinds { get; }

        /// <summary>
        /// Element dictionaries store their details under the element
        /// type as this data is what characterizes the element.
        /// </summary>
        string type { get; }

        /// <summary>
        /// Details between elements are relative, so it is expected that
        /// an element draw it's details from its peer elements.
        /// This provides an interface for that base name.
        /// </summary>
        string name { get; set; }

        /// <summary>
        /// Return the root genre element. If this element is a relative,
        /// it is a parent (or super) element in this dictionary.
        /// </summary>
        IElement root { get; }
        List<string> Details { get; }
        /// <summary>
        /// ClearDetail and SetDetail both return an IElement, which allows chained calls.
        /// </summary>
        IElement ClearDetail(string n);
        /// <summary>
        /// flag defaults to a space character and add defaults to false; only n and v are required.
        /// </summary>
        IElement SetDetail(string n, string v, char flag = ' ', Boolean add = false);
        char DetailFlag(string n);
        string Detail(string n);
    }
}
