using RECOVER.Infrastructure;

namespace RECOVER.Models
{
    /// <summary> SendReceiveData class </summary>
    public class SendReceiveData
    {
        #region OverloadingConstructors

        /// <summary> SendReceiveData class </summary>
        public SendReceiveData()
        {
            // A new instance starts as "no error" with empty text, so callers can read StringError
            // without a null check.
            BoolError = false;
            // Both byte arrays start null, not empty; check for null before reading their length.
            ReadedByteArray = null;
            // StringError starts as an empty string, never null, in step with BoolError being
            // false.
            StringError = "";
            // WriteByteArray also starts null; it has to be assigned before anything is written.
            WriteByteArray = null;
        }
        #endregion

        #region Properties
        /// <summary> SendReceiveData Data Tag </summary>
        public DataTags DataTag { get; set; }
        /// <summary> SendReceiveData Bool Error </summary>
        public bool BoolError { get; set; }
        /// <summary> SendReceiveData Readed byte array </summary>
        public byte[] ReadedByteArray { get; set; }
        /// <summary> SendReceiveData String Error </summary>
        public string StringError { get; set; }
        /// <summary> SendReceiveData Write byte array </summary>
        public byte[] WriteByteArray { get; set; }
        #endregion
    }
}
