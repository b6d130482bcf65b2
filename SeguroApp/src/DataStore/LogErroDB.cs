/*
 * Store for LogErro records that uses only what BaseDB<LogErro> provides.
 */
using SeguroApp.Models;

namespace SeguroApp.DataStore
{
    public class LogErroDB : BaseDB<LogErro>
    {
    }
}
