using UnityEngine;
using System.Security.Cryptography;

namespace CielaSpike {
    /// <summary>
    /// Task state enum
    /// </summary>
    public enum TaskState {
        /// <summary>
        /// Init is the first member, so it is the default value zero.
        /// </summary>
        Init,
        Running,
        Done,
        Cancelled,
        Error
    }
}
