// Stands in for the SKIT.FlurlHttpClient.ByteDance.MicroApp package (not referenced): the one nested request type the files build.
namespace SKIT.FlurlHttpClient.ByteDance.MicroApp.Models
{
    /// <summary>
    /// DouYin trade "create order v2" request (only its nested types are used).
    /// </summary>
    public class AppsTradeCreateOrderV2Request
    {
        /// <summary>
        /// Nested types of the request.
        /// </summary>
        public static class Types
        {
            /// <summary>
            /// A mini-program page: path and query parameters.
            /// </summary>
            public class MicroAppSchema
            {
                public string Path { get; set; }

                public string ParamsString { get; set; }
            }
        }
    }
}
