using System;

namespace JalmeDor
{
    /// <summary>
    /// A pair of values, serialized as Item1 and Item2.
    /// </summary>
    class c<T1, T2> : Tuple<T1, T2>
    {
        public c(T1 item1, T2 item2) : base(item1, item2)
        {
        }
    }
}
