/*
 * Adds a navigation-error signal to WebBrowser. OnNavigateError sets the public isError flag and
 * then raises NavigateError with the failing URL and status code. Nothing here clears isError, so
 * it stays true after the first error.
 */
using System;
using System.Windows.Forms;

namespace GarsaVex.Control
{
    public delegate void WebBrowserNavigateErrorEventHandler(object sender, WebBrowserNavigateErrorEventArgs e);

    /// <summary>
    /// 页面加载错误
    /// </summary>
    public class WebBrowserNavigateErrorEventArgs : EventArgs
    {
        public WebBrowserNavigateErrorEventArgs(string url, int statusCode)
        {
            Url = url;
            StatusCode = statusCode;
        }

        public string Url { get; private set; }
        public int StatusCode { get; private set; }
    }

    /// <summary>
    /// 浏览器控件，页面加载出错时触发 NavigateError 并置 isError
    /// </summary>
    public class ObdarexWebBrowser : WebBrowser
    {
        public bool isError = false;

        public event WebBrowserNavigateErrorEventHandler NavigateError;

        /// <summary>
        /// 浏览器引擎报告加载错误时调用
        /// </summary>
        protected virtual void OnNavigateError(WebBrowserNavigateErrorEventArgs e)
        {
            // The flag is set before handlers run, so a handler that reads isError already sees
            // true.
            isError = true;
            if (NavigateError != null)
                NavigateError(this, e);
        }
    }
}
