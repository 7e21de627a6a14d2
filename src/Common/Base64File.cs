/*
 * Adds an empty public parameterless constructor to a partial class.
 */
namespace AlvoRia.Common
{
    partial class Base64File
    {
        /// <summary>
        /// Explicit, so it stays available even if constructors with parameters exist.
        /// </summary>
        public Base64File()
        {

        }
    }
}
