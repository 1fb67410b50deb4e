// Game class missing from the shipped scripts, written from its callers: the error MD5Crypt throws
// when encrypting or decrypting fails.
using System;
using System.Reflection;

namespace Md5_Exceptions
{
    public class EncryptionException : Exception
    {
        public enum Code
        {
            EncryptionFailure,
            DecryptionFailure
        }

        public EncryptionException(Code code, Exception inner, MethodBase method)
            : base(code + " in " + (method == null ? "?" : method.DeclaringType + "." + method.Name), inner)
        {
        }
    }
}
