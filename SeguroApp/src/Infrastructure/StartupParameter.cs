/*
 * Extracts an id and a key from a stored URL string. It splits on '/' and parses fixed segments
 * again on every read. Null or empty input yields 0 and Guid.Empty.
 */
using System;

namespace SeguroApp.Infrastructure
{
    public class StartupParameter
    {
        public static string UrlParameterFromWebCalling { get; set; }

        public static long Id
        {
            get
            {
                long id = 0;
                if (!string.IsNullOrEmpty(UrlParameterFromWebCalling))
                {
                    long.TryParse(UrlParameterFromWebCalling.Split('/')[4], out id);
                }
                return id;
            }
        }

        public static Guid Chave
        {
            get
            {
                Guid guid = Guid.Empty;
                if (!string.IsNullOrEmpty(UrlParameterFromWebCalling))
                {
                    // Index 5 is the segment after the id. A segment that is not a GUID leaves
                    // Guid.Empty.
                    Guid.TryParse(UrlParameterFromWebCalling.Split('/')[5], out guid);
                }
                return guid;
            }
        }
    }
}
