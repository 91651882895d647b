// Part of the stand-in for Internet Explorer's COM web browser (SHDocVw): fetches one page over
// HTTP with the system's proxy (http_proxy). The download station stand-in speaks plain HTTP, so
// an https address is asked for over HTTP through the same proxy.
using System;
using System.IO;
using System.Net;

namespace SHDocVw
{
	public class PageLoader
	{
		private readonly string _url;
		private volatile bool _done;
		private string _html = "";
		private WebRequest _request;

		public PageLoader(string url)
		{
			_url = url;
		}

		public string Url
		{
			get { return _url; }
		}

		public bool Done
		{
			get { return _done; }
		}

		public string Html
		{
			get { return _html; }
		}

		public void Fetch()
		{
			try
			{
				string address = _url.StartsWith("https://", StringComparison.OrdinalIgnoreCase) ? "http://" + _url.Substring(8) : _url;
				_request = WebRequest.Create(address);
				using(WebResponse response = _request.GetResponse())
				using(StreamReader reader = new StreamReader(response.GetResponseStream()))
				{
					_html = reader.ReadToEnd();
				}
			}
			catch(Exception e)
			{
				_html = "<HTML><HEAD><TITLE>The page cannot be displayed</TITLE></HEAD>\r\n<BODY>The page cannot be displayed: "
					+ WebUtility.HtmlEncode(_url) + "<BR>\r\n" + WebUtility.HtmlEncode(e.Message) + "</BODY></HTML>";
			}
			_done = true;
		}

		public void Abort()
		{
			WebRequest request = _request;
			if(request != null)
			{
				request.Abort();
			}
		}
	}
}
