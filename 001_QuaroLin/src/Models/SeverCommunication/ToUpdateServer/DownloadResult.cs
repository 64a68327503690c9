/*
 * Immutable outcome of one updater download. It is made only through the three factory methods, so
 * the kind and its error match.
 */
using System;

namespace QuaroLin.Models.SeverCommunication.ToUpdateServer
{
    public class DownloadResult
    {
        public enum ResultType {
            Success = 0,
            Canceled,
            Failed
        }

        public ResultType Result { get;}
        public Exception Error { get; }
        private DownloadResult(ResultType result, Exception error) {
            Result = result;
            Error = error;
        }

      public  static DownloadResult CreateSuccess()
        {
            return new DownloadResult(ResultType.Success, null);
        }

        public static DownloadResult CreateCancel()
        {
            // A cancel also carries an exception, so Error is null only for success.
            return new DownloadResult(ResultType.Canceled, new OperationCanceledException());
        }

        public static DownloadResult CreateError(Exception error)
        {
            // The error is kept as given, and DownloadAsync throws it after the last retry.
            return new DownloadResult(ResultType.Failed, error);
        }
    }
}
