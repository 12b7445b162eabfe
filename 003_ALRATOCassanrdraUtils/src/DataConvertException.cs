/*
 * An exception that passes only a message to its base Exception.
 */
using System;

namespace ALRATO.CassanrdraUtils {
    public class DataConvertException : Exception {
        public DataConvertException(string msg) : base(msg) {

        }
    }
}
