/*
 * Serializable wrapper holding a single identifier string in a public field.
 */
using System;

namespace IDCheckerInternalDordevel
{
    [Serializable]
    public struct SerializationWrapID
    {
        public String oid;
    }
}
