using System;

namespace ValleRia.Network
{
    /// <summary>
    /// Basic values related to common HTTP functionality which can afterwards be accessed easily within the code.
    /// </summary>
    public static class HTTPConsts
    {
        /// <summary>
        /// Gets the string value of the given HTTPMethod
        /// </summary>
        /// <param name="_method">The HTTPMethod to get its string value</param>
        /// <returns>The corresponding string for the given HTTPMethod. If no string is found, it returns null.</returns>
        public static String GetHTTPMethodID(HTTPMethod _method)
        {
            // Only the four listed methods have a string form. The switch is what keeps UNKNOWN
            // from being sent as a method name.
            switch (_method)
            {
                case HTTPMethod.GET:
                case HTTPMethod.POST:
                case HTTPMethod.PUT:
                case HTTPMethod.DELETE:
                    // Converting the enum to a string yields the member name, e.g. HTTPMethod.POST
                    // gives "POST", which matches the HTTP method token.
                    return "" + _method;
                default:
                    // UNKNOWN and any other value map to null, so check for null before using the
                    // result as a request method.
                    return null;
            }
        }

        /// <summary>
        /// Gets the corresponding HTTPMethod associated to the given string id.
        /// </summary>
        /// <param name="_id">The string to compare to HTTPMethod member's string id.</param>
        /// <returns>The corresponding HTTPMethod if the string matches the method, otherwise it returns HTTPMethod.UNKNOWN</returns>
        public static HTTPMethod GetHTTPMethodByID(String _id)
        {
            // Matching is exact and case-sensitive. "get", " GET" and null all yield UNKNOWN.
            if (_id == "" + HTTPMethod.GET)
                return HTTPMethod.GET;
            if (_id == "" + HTTPMethod.POST)
                return HTTPMethod.POST;
            if (_id == "" + HTTPMethod.PUT)
                return HTTPMethod.PUT;
            if (_id == "" + HTTPMethod.DELETE)
                return HTTPMethod.DELETE;
            return HTTPMethod.UNKNOWN;
        }
    }
}
