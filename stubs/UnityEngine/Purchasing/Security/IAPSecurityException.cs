// Stand-in of Unity IAP's receipt validation: thrown when a receipt cannot be validated.
using System;

namespace UnityEngine.Purchasing.Security
{
    public class IAPSecurityException : Exception
    {
        public IAPSecurityException(string message) : base(message)
        {
        }
    }
}
