/*
 * Carries the outcome of the updater download back to its caller. On success it holds the path of
 * the downloaded updater; on cancel or error it holds a message and the caught exception.
 */
using System;

namespace QuaroLin.ViewModels.ETC
{
    public class DownloadUpdaterResult
    {
        public enum ResultType
        {
            Success,  //ダウンロード成功
            Error,    //エラー発生
            Cancel,   //キャンセル 
        }

        public ResultType Type { get; }

        //アップデータのパス 成功した場合に入る
        public string UpdaterPath { get; }

        //メッセージ エラーだった場合に入る
        public string Message { get; }

        //例外 エラーだった場合に入る
        public Exception Exception { get; }

        public DownloadUpdaterResult(string updaterPath)
        {
            UpdaterPath = updaterPath;
            Type = ResultType.Success;
        }

        /// <summary>
        /// UpdaterPath stays null when this constructor is used.
        /// </summary>
        public DownloadUpdaterResult(ResultType type,string message,Exception exception)
        {
            Type = type;
            Message = message;
            Exception = exception;
        }
    }
}
