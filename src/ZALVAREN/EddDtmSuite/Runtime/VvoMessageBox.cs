/*
 * Defines values for message-box results, buttons, default buttons and icons, and converts an
 * integer dialog result into VvoDialogResult.
 */
namespace ZALVAREN.EddDtmSuite.Runtime
{
    public class VvoMessageBox
    {
        #region Enums

        public enum VvoDialogResult
        {
            None = 0,
            OK = 1,
            Cancel = 2,
            Abort = 3,
            Retry = 4,
            Ignore = 5,
            Yes = 6,
            No = 7,
        }

        public enum VvoMessageBoxButtons
        {
            /// <summary>
            /// Button sets are numbered 0 to 5 independently of the result numbering.
            /// </summary>
            OK = 0,
            OKCancel = 1,
            AbortRetryIgnore = 2,
            YesNoCancel = 3,
            YesNo = 4,
            RetryCancel = 5,
        }

        public enum VvoMessageBoxDefaultButton
        {
            Button1 = 0,
            Button2 = 1,
            Button3 = 2,
        }

        public enum VvoMessageBoxIcon
        {
            Error = 16,
            Exclamation = 48,
            Information = 64,
            None = 0,
            Question = 32,
        }

        #endregion Enums

        #region Methods

        /// <summary>
        /// Maps 0 through 7 to the member with the same number. Any other value, e.g. -1 or 9,
        /// falls to the default branch and returns OK, the initial value of retCode.
        /// </summary>
        public static VvoDialogResult GetVvoDialogResult(int systemDialogResult)
        {
            VvoDialogResult retCode = VvoDialogResult.OK;

            switch (systemDialogResult)
            {
                case 0:
                    retCode = VvoDialogResult.None;
                    break;

                case 1:
                    retCode = VvoDialogResult.OK;
                    break;

                case 2:
                    retCode = VvoDialogResult.Cancel;
                    break;

                case 3:
                    retCode = VvoDialogResult.Abort;
                    break;

                case 4:
                    retCode = VvoDialogResult.Retry;
                    break;

                case 5:
                    retCode = VvoDialogResult.Ignore;
                    break;

                case 6:
                    retCode = VvoDialogResult.Yes;
                    break;

                case 7:
                    retCode = VvoDialogResult.No;
                    break;

                default:
                    break;
            }

            return retCode;
        }

        #endregion Methods
    }
}
